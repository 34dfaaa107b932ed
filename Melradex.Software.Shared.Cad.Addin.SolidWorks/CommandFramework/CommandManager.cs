/*
 * Keeps the command definitions and preconditions that register themselves when constructed, plus
 * the commands now running. SolidWorks callbacks reach RunCommand and IsCommandEnabled through the
 * add-in with a definition name. RunCommand checks licence and precondition before creating and
 * running a command, while Start and End keep the running list that decides whether a new command
 * may begin. DisposeRunningCommands is called when the add-in disconnects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework
{
    /// <summary>
    /// Holds the command definitions and preconditions of an add-in and the running commands, and
    /// runs a command when SolidWorks calls back.
    /// </summary>
    public class CommandManager
    {
        #region Private Fields

        /// <summary>
        /// Kept in registration order; every lookup returns the first match, so a later definition
        /// with the same name or type is never found.
        /// </summary>
        private readonly List<CommandDefinition> _definitions = new List<CommandDefinition>();
        private readonly List<CommandPrecondition> _preconditions = new List<CommandPrecondition>();
        private readonly List<Command> _runningCommands = new List<Command>();

        #endregion

        #region Constructor

        /// <summary>Creates the manager with the separator definition.</summary>
        internal CommandManager(SolidWorksAddin addin)
        {
            Addin = addin;
            // The separator registers itself through its base constructor, so the instance need
            // not be kept; it is always the first definition, named "Separator".
            new SeparatorCommandDefinition(this);
        }

        #endregion

        #region Public Members

        public SolidWorksAddin Addin { get; private set; }

        /// <summary>The definition of exactly this type, or null.</summary>
        public CommandDefinition FindCommandDefinition(Type definitionType)
        {
            return _definitions.FirstOrDefault(d => d.GetType() == definitionType);
        }

        /// <summary>The precondition of exactly this type, or null.</summary>
        public CommandPrecondition FindCommandPrecondition(Type preconditionType)
        {
            // Compares exact runtime types, so asking for typeof(ActiveDocumentPreCondition) does
            // not return a registered ActivePartOrAssemblyPreCondition, though the latter derives
            // from it.
            return _preconditions.FirstOrDefault(p => p.GetType() == preconditionType);
        }

        #endregion

        #region Internal Methods

        internal void Register(CommandDefinition definition)
        {
            _definitions.Add(definition);
        }

        internal void Register(CommandPrecondition precondition)
        {
            _preconditions.Add(precondition);
        }

        /// <summary>
        /// Grants the licence, checks the precondition, creates the command and runs it; a refusal or an
        /// error is reported, and a failed command is disposed.
        /// </summary>
        internal void RunCommand(string name)
        {
            // First throws for an unknown name; this line is outside the try, so that exception
            // reaches the caller unreported.
            CommandDefinition definition = _definitions.First(d => d.Name == name);
            Command command = null;
            try
            {
                if (definition.IsLicenseProtected)
                {
                    if (Addin.LicenseManager == null)
                    {
                        throw new InvalidOperationException("No licence manager grants " + definition.DisplayName + ".");
                    }
                    // A refusal comes as an InvalidOperationException from the licence manager and
                    // is reported by the catch below.
                    Addin.LicenseManager.GrantLicense(definition);
                }
                string message;
                if (definition.Precondition != null && !definition.Precondition.IsComplied(out message))
                {
                    Addin.WarningMessageBox(message);
                    // Returns before any command is created, so nothing needs disposing.
                    return;
                }
                command = definition.CreateCommand(this);
                command.Run();
            }
            catch (Exception exception)
            {
                Addin.ReportException(exception);
                // Null when the error came before CreateCommand returned; a command that runs
                // without throwing is not disposed here.
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        internal bool IsCommandEnabled(string name)
        {
            string message;
            CommandPrecondition precondition = _definitions.First(d => d.Name == name).Precondition;
            // The reason is discarded; with no precondition the command is always enabled.
            return precondition == null || precondition.IsComplied(out message);
        }

        /// <summary>Registers a starting command unless a running one blocks it.</summary>
        internal void Start(Command command)
        {
            if (_runningCommands.Contains(command))
            {
                return;
            }
            BlockingMode blocking = command.Definition.Blocking;
            // Independant is blocked only by a running command of the same definition, Exclusive
            // by any running Exclusive command, and any other mode never. E.g. with exclusive A
            // running, exclusive B throws, while an independant C starts.
            Command blocker = _runningCommands.FirstOrDefault(c =>
                blocking == BlockingMode.Independant ? c.Definition == command.Definition
                : blocking == BlockingMode.Exclusive && c.Definition.Blocking == BlockingMode.Exclusive);
            if (blocker != null)
            {
                throw new InvalidOperationException(command.Definition.DisplayName + " cannot start while " + blocker.Definition.DisplayName + " runs.");
            }
            _runningCommands.Add(command);
        }

        internal void End(Command command)
        {
            _runningCommands.Remove(command);
        }

        internal void DisposeRunningCommands()
        {
            // Loops over a copy, so a command that leaves the running list while disposed does not
            // upset the loop.
            foreach (Command command in _runningCommands.ToList())
            {
                command.Dispose();
            }
        }

        #endregion
    }
}
