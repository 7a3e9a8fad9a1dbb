/// <summary>
/// The popups that PopupController opens, as PopupController.Escape reports them. The value is
/// the index into PopupController.popups.
/// </summary>
public enum PopupName
{
    none,
    OutOfDiamond,
    Receive,
    Receive1,
    Receive2,
    Shop,
    ShopSp1,
    ShopSp2,
    ShopSp3,
    ShopSp4,
    Setting,
    QuitLevel,
    Pause,
    Win,
    OutOfMove,
    LevelFail,
    OutOfLive,
    ShowNextTarget,
    /// <summary>
    /// A popup on the back stack that PopupController did not open (Home's lucky wheel panel).
    /// </summary>
    Other
}
