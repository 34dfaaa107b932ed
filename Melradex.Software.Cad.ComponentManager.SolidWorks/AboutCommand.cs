using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// This is the command that shows product, version and catalogue of the Component Manager.
    /// </summary>
    public class AboutCommand : Command
    {
        #region Public Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="manager">The manager that owns this command.</param>
        /// <param name="commandDefinition">The definition of this command, which holds the texts.</param>
        public AboutCommand(CommandManager manager, AboutCommandDefinition commandDefinition)
            : base(manager, commandDefinition)
        {
        }

        #endregion

        #region Public Methods

        public override void Run()
        {
            base.Run();
            AboutCommandDefinition about = (AboutCommandDefinition)Definition;
            InfoMessageBox(string.Join("\n", about.Product, about.ProductDescription, about.ProductVersion, about.BuildDate,
                about.Company, about.Copyright, about.ComponentCatalog));
            Dispose();
        }

        #endregion
    }
}
