namespace Pet{
    // Use this enum if you want to select type of the event registering
    public enum Trigger{OnClick,
                        /// <summary>
                        /// These names overlap AnimationOrTween.Trigger, so qualify them by
                        /// namespace wherever both are imported.
                        /// </summary>
                        OnPress
    }

    // Use this enum to select currency in the game
    public enum CurrencyType{
        Money,
        Crystals
    }

    // Select type of modification that you want to execute
    public enum AnalitycsEventType{
        /// <summary>
        /// Custom covers events outside this fixed list.
        /// </summary>
        TotalScore,
        GameModeClick,
        ChestRewardEarned,
        BonusCoin,
        BonusCrystal,
        RouletteFree,
        RouletteVideo,
        KnifeUnlock,
        AchievementEarned,
        ExtraLifeVideoShow,
        LevelReached,
        RateStar,
        Custom
    }

    // parameter value types
    // use for nonfatal events
    public enum ParameterValueType
    {
        /// <summary>
        /// Type a parameter's value is sent as.
        /// </summary>
        String,
        Long,
        Double
    }


    public enum LanguageChangeType
    {
        Auto,
        Manual
    }

}
