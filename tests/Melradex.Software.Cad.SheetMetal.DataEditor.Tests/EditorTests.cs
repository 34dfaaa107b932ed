/*
 * Starts the DataEditor through StartedEditor and checks what its bootstrapper wires up. This
 * covers the shell as dialog provider, both imports by name, edit mode behind the options
 * password, the find box, saving to a working copy, closing and the unit settings. Each test
 * starts and disposes its own editor, and tests in the Editor collection run one after another.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Events;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.MelradexMaterialImport;
using Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.ValdanoImport;
using Melradex.Software.Cad.SheetMetal.DataEditor.Utility;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Tests
{
    /// <summary>
    /// The DataEditor's jobs whose classes load without WPF: the shell view model, the edit state
    /// and the services the bootstrapper registers.
    /// </summary>
    [Collection("Editor")]
    public class EditorTests
    {
        [Fact]
        public void Start_registers_the_shell_as_dialog_provider_and_both_imports_by_name()
        {
            using (var editor = new StartedEditor())
            {
                Assert.Same(editor.Shell, editor.Container.Resolve<IInteractionRequestProvider>());
                // Both imports resolve under the same names the importer tests use.
                Assert.IsType<TruTopsBendImport>(editor.Container.Resolve<IImport>("Import from TruTops Bend Database"));
                Assert.IsType<MelradexMaterialImport>(editor.Container.Resolve<IImport>("Import from MELRADEX Material Text File"));
            }
        }

        /// <summary>
        /// With no password set, any input, even null, enables editing; with one set, the
        /// comparison is case-sensitive.
        /// </summary>
        [Theory]
        [InlineData(null, null, true)]
        [InlineData("secret", "secret", true)]
        [InlineData("secret", "Secret", false)]
        public void Edit_mode_needs_the_options_password_and_the_guarded_commands_follow(string password, string typed, bool enabled)
        {
            using (var editor = new StartedEditor())
            {
                var repository = editor.Repository;
                if (password != null)
                {
                    // The password is stored in a transaction, which must succeed before editing
                    // is tried.
                    Assert.True(repository.DoTransaction(() => repository.GetOptions().TryAssignPasswordOptions(true, password)));
                }

                var shell = editor.Shell;
                var changes = 0;
                // Counts change notifications of one guarded command. A successful enable and the
                // following disable raise it once each, giving 2. A refused enable leaves the
                // state unchanged, so neither call raises it and the count stays 0.
                shell.ClearDatabaseCommand.CanExecuteChanged += (sender, e) => changes++;
                var state = (EnabledEditState)editor.Container.Resolve<IEnabledEditState>();

                Assert.Equal(enabled, state.EnableEditing(typed));
                Assert.Equal(enabled, shell.IsEditingEnabled);
                // All three guarded commands follow the edit state together.
                Assert.Equal(enabled, shell.MelradexImportCommand.CanExecute(null) && shell.ValdanoImportCommand.CanExecute(null) && shell.ClearDatabaseCommand.CanExecute(null));
                state.DisableEditing();
                Assert.False(shell.ClearDatabaseCommand.CanExecute(null));
                Assert.Equal(enabled ? 2 : 0, changes);
            }
        }

        [Fact]
        public void Find_publishes_the_text_and_clears_the_box()
        {
            using (var editor = new StartedEditor())
            {
                var found = new List<string>();
                editor.Container.Resolve<IEventAggregator>().GetEvent<FindEvent>().Subscribe(found.Add);
                var shell = editor.Shell;
                shell.FindText = "S235 JR";
                // The second Execute finds the box already cleared and publishes nothing, so the
                // event carries the text exactly once.
                shell.FindCommand.Execute(null);
                shell.FindCommand.Execute(null);

                Assert.Equal(new[] { "S235 JR" }, found);
                Assert.Equal(string.Empty, shell.FindText);
            }
        }

        [Fact]
        public void Saved_data_goes_to_the_working_copy_and_counts_as_changed_data()
        {
            using (var editor = new StartedEditor())
            {
                var repository = editor.Repository;
                var unsaved = editor.Container.Resolve<IUnsavedDataState>();
                var changed = editor.Container.Resolve<IChangedDataModelState>();
                // Two states are tracked: data not yet saved in the repository, and data already
                // saved to the working copy.
                Assert.False(unsaved.HasUnsavedData);
                Assert.False(changed.HasChangedData);

                repository.Add(repository.CreateMaterial("S235 JR"));
                Assert.True(unsaved.HasUnsavedData);
                Assert.False(changed.HasChangedData);

                // Saving moves the flag from unsaved to changed. The live database file stays at
                // zero bytes, so the save went to the working copy.
                repository.SaveChanges();
                Assert.False(unsaved.HasUnsavedData);
                Assert.True(changed.HasChangedData);
                Assert.Equal(0, new FileInfo(editor.LiveDatabase).Length);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Close_without_changed_data_discards_the_working_copy_unless_open_content_vetoes(bool veto)
        {
            using (var editor = new StartedEditor())
            {
                // Any subscriber can veto closing by setting Cancel, and CanExecute reflects that
                // veto.
                editor.Container.Resolve<IEventAggregator>().GetEvent<CloseContentEvent>().Subscribe(args => args.Cancel = veto);
                var closing = editor.Shell.ClosingCommand;

                Assert.Equal(!veto, closing.CanExecute(null));
                // With no changed data, the live file stays at zero bytes whether or not closing
                // was vetoed.
                closing.Execute(null);
                Assert.Equal(0, new FileInfo(editor.LiveDatabase).Length);
            }
        }

        [Fact]
        public void Unit_settings_are_kept_in_the_user_settings()
        {
            using (var editor = new StartedEditor())
            {
                var settings = editor.Container.Resolve<IApplicationSettings>();
                settings.UnitSystemType = UnitSystemFlags.Imperial;
                settings.LengthUnit = LengthPhysicalUnit.Create("in");
                settings.AngleUnit = AnglePhysicalUnit.Create("rad");
                settings.LengthNumberOfDecimalPlaces = 4;
                settings.AngleNumberOfDecimalPlaces = 3;

                // A fresh instance of the generated Settings class, found by name in the editor's
                // assembly, reads the stored user settings. The unit system comes back as its
                // name, units as their symbols and decimal places as integers.
                var stored = (ApplicationSettingsBase)System.Activator.CreateInstance(typeof(Bootstrapper).Assembly.GetType("Melradex.Software.Cad.SheetMetal.DataEditor.Properties.Settings"));
                Assert.Equal(new object[] { "Imperial", "in", "rad", 4, 3 }, new[] { stored["UnitSystemType"], stored["LengthUnit"], stored["AngleUnit"], stored["LengthNumberOfDecimalPlaces"], stored["AngleNumberOfDecimalPlaces"] });
            }
        }
    }
}
