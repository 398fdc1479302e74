/// <summary>
/// HouseTournament is 0, the value an unset field of this type holds.
/// </summary>
public enum TournamentBuildTypeEnum
{
    HouseTournament,
    FullGame
}
