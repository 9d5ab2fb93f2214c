using UnityEngine;

public class TournamentStageController : MonoBehaviour
{
    /// <summary>
    /// The tournament whose stages are shown, where battle results are added.
    /// </summary>
    public static DatabaseTournament currentTournament;
}
