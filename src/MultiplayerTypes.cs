namespace TheCollector
{
    /// <summary>
    /// The multiplayer types and their variants as the score screen names them; the values are
    /// TheCollector's multiplayertype_* and multiplayermode_* constants.
    /// </summary>
    enum modes
    {
        MULTIPLAYER_COOP = TheCollector.multiplayertype_Coop,
        MULTIPLAYER_BATTLE = TheCollector.multiplayertype_Battle,
    }

    enum battleTypes
    {
        BATTLE_FFA = TheCollector.multiplayermode_EveryoneForThemself,
        BATTLE_TEAMS = TheCollector.multiplayermode_Teams,
    }

    enum coopTypes
    {
        COOP_COLOR = TheCollector.multiplayermode_ChooseColors,
        COOP_OPEN = TheCollector.multiplayermode_AllOpen,
    }
}
