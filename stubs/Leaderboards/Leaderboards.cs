// Stands in for the namespace Leaderboards: GameSparking.cs imports it (`using Leaderboards;`), but its code is not
// in this tree and no name from it is used, so it only has to exist.
namespace Leaderboards
{
    public static class LeaderboardsNamespaceStandIn
    {
    }
}
