namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework
{
    /// <summary>
    /// Definition of a command: its texts, bitmaps, precondition and licence, and the factory of its
    /// commands. The constructor registers it with the command manager.
    /// </summary>
    public abstract class CommandDefinition
    {
        #region Constructor

        /// <summary>Creates the definition and registers it; it is licence protected, modifying and exclusive until set otherwise.</summary>
        protected CommandDefinition(string name, CommandManager manager)
        {
            Name = name;
            DisplayName = name;
            IsLicenseProtected = true;
            IsModifying = true;
            Blocking = BlockingMode.Exclusive;
            manager.Register(this);
        }

        #endregion

        #region Public Properties

        /// <summary>Unique name; SolidWorks calls back with it.</summary>
        public string Name { get; private set; }

        public string DisplayName { get; protected set; }
        public string Description { get; protected set; }
        public string ShortDescription { get; protected set; }
        public string UndoName { get; protected set; }

        /// <summary>Name of the embedded bitmap resource shown in small toolbars.</summary>
        public string SmallBitmapResource { get; protected set; }

        /// <summary>Name of the embedded bitmap resource shown in large toolbars.</summary>
        public string LargeBitmapResource { get; protected set; }

        /// <summary>Condition for running the command; null for none.</summary>
        public CommandPrecondition Precondition { get; protected set; }

        /// <summary>True if the licence manager must grant the command before it runs.</summary>
        public bool IsLicenseProtected { get; protected set; }

        /// <summary>True if the command changes the model.</summary>
        public bool IsModifying { get; protected set; }

        public BlockingMode Blocking { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>Creates a command of this definition.</summary>
        public abstract Command CreateCommand(CommandManager manager);

        #endregion
    }

    /// <summary>
    /// A separator in menus and toolbars; it has no command. The command manager creates it.
    /// </summary>
    public sealed class SeparatorCommandDefinition : CommandDefinition
    {
        internal SeparatorCommandDefinition(CommandManager manager)
            : base("Separator", manager)
        {
            IsLicenseProtected = false;
            Blocking = BlockingMode.None;
        }

        public override Command CreateCommand(CommandManager manager)
        {
            return null;
        }
    }
}
