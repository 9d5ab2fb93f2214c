/// <summary>
/// Holds one battle row: Stage|FirstPlayer|SecondPlayer|Winner.
/// </summary>
public class TournamentBattle
{
    public int Stage;
    public string FirstPlayer;
    public string SecondPlayer;
    public string Winner;

    public TournamentBattle(string[] data)
    {
        // Throws when data has fewer than four entries or Stage is not an integer.
        Stage = int.Parse(data[0]);
        FirstPlayer = data[1];
        SecondPlayer = data[2];
        // Kept as the row gives it; nothing checks that it names one of the two players.
        Winner = data[3];
    }

    public override string ToString()
    {
        return string.Format("Stage => {0}; FirstPlayer => {1}; SecondPlayer => {2}; Winner => {3};", Stage, FirstPlayer, SecondPlayer, Winner);
    }
}
