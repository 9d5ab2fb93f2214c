/*
 * Parses a split tournament row into typed fields, tells whether the current time falls in its
 * window, and formats it for logs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Holds one tournament row: ID|StartDate|EndDate|Paid, with dates as yyyy-MM-dd HH:mm:ss and Paid 0 or 1.
/// </summary>
public class DatabaseTournament
{
    public int ID;
    public DateTime StartDate;
    public DateTime EndDate;
    public bool Paid;
    public List<TournamentBattle> TournamentBattles = new List<TournamentBattle>();

    public DatabaseTournament(string[] data)
    {
        ID = int.Parse(data[0]);
        StartDate = DateTime.Parse(data[1], CultureInfo.InvariantCulture);
        EndDate = DateTime.Parse(data[2], CultureInfo.InvariantCulture);
        // Any Paid value other than 1, such as 0 or 2, gives false.
        Paid = int.Parse(data[3]) == 1;
    }

    public bool IsDateAvailable()
    {
        // Start included, end excluded, in local time: a 10:00 to 12:00 tournament is open at
        // 10:00 but not at 12:00.
        return DateTime.Now >= StartDate && DateTime.Now < EndDate;
    }

    public override string ToString()
    {
        return string.Format("ID => {0}; StartDate => {1}; EndDate => {2}; Paid => {3}; Battles => {4};", ID, StartDate, EndDate, Paid, TournamentBattles.Count);
    }
}
