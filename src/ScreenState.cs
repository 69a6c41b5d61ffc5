/*
 * Names four screen states: two transitions, Active, and Hidden.
 */
namespace TheCollector
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
