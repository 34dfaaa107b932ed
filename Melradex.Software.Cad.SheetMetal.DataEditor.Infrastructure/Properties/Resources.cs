namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Properties
{
    /// <summary>
    /// Validation messages of the range rules; {0} is the property name.
    /// </summary>
    public static class Resources
    {
        public static string InclusiveAngleErrorMessage { get { return "{0} must be zero or greater."; } }

        public static string ProductionRadiusErrorMessage { get { return "{0} must be zero or greater."; } }

        public static string ShorteningErrorMessage { get { return "{0} must be zero or greater."; } }
    }
}
