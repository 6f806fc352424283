/// <summary>
/// The kinds of gizmo; Game.cs returns each to the pool of its kind.
/// </summary>
public enum GizmoTypes
{
    Path,
    Saw,
    Blade,
    Block,
    Follower
}

/// <summary>
/// How a gizmo moves along its path or turns.
/// </summary>
public enum MotionTypes
{
    Loop,
    PingPong,
    Phased,
    Beat,
    Follow
}

public enum PathTypes
{
    Point,
    Line,
    Circle
}

public enum ScoreMarkerType
{
    Score,
    Record,
    Level
}

public enum TrailStates
{
    TrailState_Normal,
    TrailState_Removing,
    TrailState_Obsolete
}

/// <summary>
/// Idle is the tray closed and out of sight.
/// </summary>
public enum TrayStates
{
    Idle,
    Appearing,
    Delay,
    Counting,
    Showing,
    Disappearing
}

public enum GooglePlayButtonsTrayStates
{
    Closed,
    Appearing,
    Open,
    Disappearing
}

public enum FloaterStates
{
    Appearing,
    Floating,
    Disappearing,
    Done
}

public enum MedalStates
{
    Idle,
    Delay,
    Dropping,
    Shake,
    Done
}

public enum DialogStates
{
    Idle,
    Opening,
    Closing
}

public enum DialogAnimations
{
    None,
    Instant,
    SlideLeft,
    SlideRight,
    SlideUp,
    SlideDown,
    GrowShrink,
    GrowShrinkAlpha
}

public enum QualityLevel
{
    Low,
    High
}

public enum MonsterStates
{
    Closed,
    Opening,
    Open,
    Closing
}

/// <summary>
/// Idle when no share sheet is open.
/// </summary>
public enum SocialStates
{
    Idle,
    Sharing
}

/// <summary>
/// The steps of loading the leaderboard scores, in order.
/// </summary>
public enum ScoreLoadStates
{
    LocalScore,
    FriendsScores,
    GlobalScores,
    Done
}

public enum StoreBuyStates
{
    None,
    Buying,
    Cancel,
    Done,
    Error
}

public enum StoreRestoreStates
{
    None,
    Restoring,
    Done,
    Error
}

public enum Leaderboards
{
    Best_Score
}

/// <summary>
/// In the order the achievements dialog lists them.
/// </summary>
public enum Achievements
{
    Give_Me_A_Hand,
    Bronze_Start,
    Silver_Start,
    Gold_Start,
    Diamond_Start,
    Bronze_Medal,
    Silver_Medal,
    Gold_Medal,
    Diamond_Medal,
    Hundred_Bites,
    Shiny_Dozen,
    Gold_Set,
    Triple_Diamond,
    Straight,
    Zen,
    Pro,
    Master,
    Lefty,
    Two_Fifty_K,
    Done
}
