/*
 * Stand-in for the XNA GamerServicesComponent (Xbox LIVE sign-in host service). It keeps no
 * connection to any service: each Update announces, through SignedInGamer.SignedIn, the gamers
 * that have signed in and not been announced yet, once the game listens for that event.
 */
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            SignedInGamer.AnnounceSignIns();
            base.Update(gameTime);
        }
    }
}
