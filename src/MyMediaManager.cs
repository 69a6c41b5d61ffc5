namespace TheCollector
{
    /// <summary>
    /// Names the particle sprites; a particle system keeps the one it was made with in SpriteRef.
    /// </summary>
    static class MyMediaManager
    {
        public enum TRANSPARENTTEXTURES
        {
            efekti_part_27,
            efekti_part_51,
            star_orange_variant_3,
        }
    }
}
