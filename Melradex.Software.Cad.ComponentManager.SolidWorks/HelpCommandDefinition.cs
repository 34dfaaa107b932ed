using SolidWorks.Interop.swconst;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
	/// <summary>
	/// Definition of the command for help.
	/// </summary>
	public class HelpCommandDefinition : CommandDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HelpCommandDefinition"/> class.
		/// </summary>
		/// <param name="manager">The command manager for this command definition.</param>
		public HelpCommandDefinition(CommandManager manager)
			: base(@"Help", manager)
		{
			// The application name is put into the display name and the description placeholders.
			string applicationName = Resources.Message_ComponentManager;
			DisplayName = string.Format(Resources.Message_CmdHelp, applicationName);
			Description = string.Format(Resources.Message_CmdHelpDescription, applicationName);
			ShortDescription = Resources.Message_CmdHelpShortDescription;
			SmallBitmapResource = @"Melradex.Software.Cad.ComponentManager.SolidWorks.Images.HelpCommandSmall.bmp";
			LargeBitmapResource = @"Melradex.Software.Cad.ComponentManager.SolidWorks.Images.HelpCommandLarge.bmp";
			// Help does not change the model, blocks nothing and is available without a licence.
			IsModifying = false;
			Blocking = BlockingMode.None;
			IsLicenseProtected = false;
		}
		/// <summary>
		/// Each run gets a new command instance bound to this definition.
		/// </summary>
		public override Command CreateCommand(CommandManager manager)
		{
			return new HelpCommand(manager, this);
		}
	}
}
