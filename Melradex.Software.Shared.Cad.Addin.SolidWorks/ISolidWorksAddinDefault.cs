using System.Runtime.InteropServices;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks
{
    /// <summary>
    /// The callbacks SolidWorks calls by name for the commands of an add-in; the argument is the name
    /// of the command definition.
    /// </summary>
    [ComVisible(true)]
    public interface ISolidWorksAddinDefault
    {
        /// <summary>Runs the command.</summary>
        void OnCommand(string commandName);

        /// <summary>1 if the command is enabled, 0 if not.</summary>
        int OnCommandEnable(string commandName);
    }
}
