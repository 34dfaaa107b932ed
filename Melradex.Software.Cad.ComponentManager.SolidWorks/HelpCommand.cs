using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// This is the Manager command to open online help.
    /// </summary>
    public class HelpCommand : Command
    {
        #region Public Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="manager">The manager that owns this command.</param>
        /// <param name="commandDefinition">The definition of this command.</param>
        public HelpCommand(CommandManager manager, HelpCommandDefinition commandDefinition)
            : base(manager, commandDefinition)
        {
        }

        #endregion

        #region Public Methods

        public override void Run()
        {
            // Base run comes first, so shared command handling precedes opening help.
            base.Run();
            base.CommandManager.Addin.OpenOnlineHelp();
            // The command releases itself after every run, once help has opened; nothing should
            // use this instance afterwards.
            Dispose();
        }

        #endregion
    }
}
