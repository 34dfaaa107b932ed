using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework
{
    /// <summary>
    /// A condition a command needs to run; it decides whether the command is enabled. The
    /// constructor registers it with the command manager.
    /// </summary>
    public abstract class CommandPrecondition
    {
        protected CommandManager _commandManager;

        protected CommandPrecondition(CommandManager commandManager)
        {
            _commandManager = commandManager;
            commandManager.Register(this);
        }

        /// <summary>True if the condition is met, else false with the reason in <paramref name="message"/>.</summary>
        public bool IsComplied(out string message)
        {
            return IsConditionComplied(out message);
        }

        protected abstract bool IsConditionComplied(out string message);
    }

    /// <summary>A document is active.</summary>
    public class ActiveDocumentPreCondition : CommandPrecondition
    {
        public ActiveDocumentPreCondition(CommandManager commandManager)
            : base(commandManager)
        {
        }

        protected override bool IsConditionComplied(out string message)
        {
            message = _commandManager.Addin.SolidWorks.ActiveDoc == null ? "No document is open." : "";
            return message.Length == 0;
        }
    }

    /// <summary>The active document is a part or an assembly.</summary>
    public class ActivePartOrAssemblyPreCondition : ActiveDocumentPreCondition
    {
        public ActivePartOrAssemblyPreCondition(CommandManager commandManager)
            : base(commandManager)
        {
        }

        protected override bool IsConditionComplied(out string message)
        {
            if (!base.IsConditionComplied(out message))
            {
                return false;
            }
            int type = ((ModelDoc2)_commandManager.Addin.SolidWorks.ActiveDoc).GetType();
            if (type == (int)swDocumentTypes_e.swDocPART || type == (int)swDocumentTypes_e.swDocASSEMBLY)
            {
                return true;
            }
            message = "The active document is not a part or an assembly.";
            return false;
        }
    }

    /// <summary>The active document is an assembly editing itself (not a component in context).</summary>
    public class EditAssemblyPreCondition : CommandPrecondition
    {
        public EditAssemblyPreCondition(CommandManager commandManager)
            : base(commandManager)
        {
        }

        protected override bool IsConditionComplied(out string message)
        {
            bool complied = new RunningContext(_commandManager.Addin).IsAssemblyEditing;
            message = complied ? "" : "The active document is not an assembly being edited.";
            return complied;
        }
    }
}
