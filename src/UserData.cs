using Assets.Scripts.Data.Model;

public static class UserData
{
    public static PlayerModel PlayerModel = new PlayerModel();

    /// <summary>
    /// Fills the one player model, so the indicators subscribed to it see the new values.
    /// </summary>
    public static void InitPlayer(int id, string nickName, int exp, int coinsAmount)
    {
        PlayerModel.ID = id;
        PlayerModel.NickName = nickName;
        PlayerModel.Exp = exp;
        PlayerModel.CoinsAmount = coinsAmount;
        PlayerModel.HasAvatar = false;
    }
}
