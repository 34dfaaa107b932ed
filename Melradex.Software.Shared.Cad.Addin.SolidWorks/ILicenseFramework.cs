using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// Grants the licence a command needs before it runs.
    /// </summary>
    public interface ILicenseFramework
    {
        /// <summary>
        /// Returns if the command may run.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The command may not run.</exception>
        void GrantLicense(CommandDefinition commandDefinition);
    }
}
