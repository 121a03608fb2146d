// Stands in for the namespace UtilityFunctions: AggregateAnimController.cs and ScreenshotOverlay.cs import it (`using UtilityFunctions;`), but its code is not
// in this tree and no name from it is used, so it only has to exist.
namespace UtilityFunctions
{
    public static class UtilityFunctionsNamespaceStandIn
    {
    }
}
