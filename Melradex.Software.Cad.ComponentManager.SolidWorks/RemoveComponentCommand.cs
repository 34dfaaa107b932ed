/*
 * Command titled for removing a component: Run shows an info message box, then calls Execute,
 * which runs the base command logic and then disposes the command.
 */
using Microsoft.Win32;


using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;

using System.Windows.Forms;


using Melradex.Software.Cad.ComponentManager;





namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
	internal class RemoveComponentCommand : Command
	{
		#region Construction

		internal RemoveComponentCommand(CommandManager manager, RemoveComponentCommandDefinition definition) : base(manager, definition)
		{
			
		}

		#endregion

		#region Command Overrides

		public override void Run()
		{
			base.Run();

			base.InfoMessageBox("Running Remove Component");

			Execute();
		}
		public override void Execute()
		{
			base.Execute();

			// Disposal follows every Execute, including the one reached through Run.
			Dispose();
		}
		public override void Dispose()
		{
			base.Dispose();
		}
		#endregion
	}
}
