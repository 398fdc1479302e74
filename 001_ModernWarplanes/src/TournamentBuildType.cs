/*
 * Holds one shared tournament build type, defaulting to HouseTournament.
 */
using UnityEngine;

public static class TournamentBuildType
{ 
    public static TournamentBuildTypeEnum Type = TournamentBuildTypeEnum.HouseTournament;
}
