// Stands in for the namespace RestClient: GameSparking.cs imports it (`using RestClient;`), but its code is not
// in this tree and no name from it is used, so it only has to exist.
namespace RestClient
{
    public static class RestClientNamespaceStandIn
    {
    }
}
