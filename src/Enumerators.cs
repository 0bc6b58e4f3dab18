/// <summary>
/// Enums for lock types, reward kinds, difficulty levels, saved preference keys, timed game modes
/// and time display formats.
/// </summary>
public enum TypeOfLock:int{Simple, Shop}
public enum TypeOfReward:int{Free, Video, Bonus_Coin, Bonus_Crystal}
public enum LevelDifficulity{Easy, Normal, Hard, Custom}
public enum PlayerPrefsKeys{
	CurrentPlayerLevel,
    CurrentPlayerKnife
}
public enum TimeCounterType{None, InSlimeGame, InHelixGame, InSlimeHitGame}
public enum TimeFormat{MinutesSeconds, HoursMinutesSeconds}
