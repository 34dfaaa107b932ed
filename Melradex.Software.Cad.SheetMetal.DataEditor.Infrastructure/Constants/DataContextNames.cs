namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    /// <summary>
    /// Implements all constants representing data context names
    /// </summary>
    public static class DataContextNames
    {
        public const string SheetMetalInterface = "SheetMetalInterface";
        public const string LocalContext = "LocalContext";
        public const string ValdanoContext = "ValdanoContext";
    }
}
