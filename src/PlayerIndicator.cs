/// <summary>
/// Names the player stats a view can display, one per value.
/// </summary>
public enum PlayerIndicator
{
    NickName,
    Level,
    Exp,
    ExpToLevel,
    CoinsAmount
}
