namespace GameClient
{
    /// <summary>Keys of the player prefs: the tutorial done, and the game to go on with as JSON.</summary>
    public static class Defines
    {
        public const string IS_TUTORIAL = "IS_TUTORIAL";
        public const string Recover = "Recover";
    }
}
