namespace Melradex.Software.Shared.Tools.Configuration
{
    /// <summary>
    /// Settings shared by every configuration class.
    /// </summary>
    public static class MelradexConfigSettings
    {
        /// <summary>
        /// The folder against which relative configuration file names are resolved.
        /// </summary>
        public static string ConfigBasePath { get; set; } = string.Empty;
    }
}
