namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    /// <summary>
    /// Implements all constants representing navigation region names
    /// </summary>
    public static class NavigationRegionNames
    {
        public const string RibbonRegion = "RibbonRegion";
        public const string WorkSpaceRegion = "WorkSpaceRegion";
    }
}
