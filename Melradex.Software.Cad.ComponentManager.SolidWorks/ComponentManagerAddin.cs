/*
 * Plugs the component manager into SolidWorks as a COM-registered add-in. The constructor sets a
 * provisional application name and a license framework. InitAddin then sets the configuration path
 * and culture, checks the running SolidWorks version against the Addin attribute, and only then
 * creates the SolidWorksComponentManager, which ExitAddin disposes. The Create* overrides
 * instantiate attribute definitions, preconditions and commands against their managers, and
 * DefineUserInterface fetches the command definitions back by type to build menus, a context menu,
 * a toolbar and command tabs. The ISwAddin members forward the SolidWorks connect and disconnect
 * calls to the base class.
 */
using System;
using System.Runtime.InteropServices;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using Melradex.Software.Shared.Cad;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using Melradex.Software.Shared.Tools.Localisation.Properties;
using Melradex.Software.Shared.Tools.Configuration;

using Melradex.Software.Cad.ComponentManager;
using Melradex.Software.Cad.ComponentManager.Ui;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
	/// <summary>
	/// ComponentManager Add-in Implemention for SolidWorks.
	/// </summary>
	[Guid("0A4DF729-F928-4E77-B3D9-EBEDE9ECF7FA")]
	[ComDefaultInterface(typeof(ISolidWorksAddinDefault))]
	[Addin(Title = "MELRADEX Component Manager", Description = "Application to create and modify components", SolidWorksVersion = 2016, LoadAtStartup = true)]
	[ComVisible(true)]
	public class ComponentManagerAddin
		: SolidWorksAddin,
		ISolidWorksAddinDefault,
		ISwAddin
	{
		/// <summary>
		/// Melradex identification string.
		/// </summary>
		public const string MelradexIdent = "@(#) ComponentManagerAddin.cs $LastChangedRevision: 379 $ $LastChangedDate: 2016-01-06 11:05:56 +0100 (Mi, 06 Jan 2016) $";

		/// <summary>
		/// Gets the ComponentManager instance.
		/// </summary>
		internal SolidWorksComponentManager ComponentManager { get; private set; }

		/// <summary>
		/// Initializes a new instance of the ComponentManagerAddin class.
		/// </summary>
		public ComponentManagerAddin()
		{
			//Set the application name
			ApplicationName = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager;
			//Create the license framework
			LicenseManager = new ComponentManagerLicenseFramework(this);

			//No component manager until the add-in is initialised
			ComponentManager = null;
		}

		/// <summary>
		/// The configuration path is set first, then the configuration is loaded for the user
		/// culture. The application name is read again after the culture is set, because the
		/// constructor read it under the previous culture.
		/// </summary>
		protected override void InitAddin()
		{
			//Set the path for configuration settings
			string assemblyConfigPath = System.IO.Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
						System.IO.Path.Combine("MELRADEX GmbH", "MELRADEX Component Manager"));
			// This must happen before Config.Load below, so that loading sees this base path.
			MelradexConfigSettings.ConfigBasePath = assemblyConfigPath;

			//Set localisation
			Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Culture = Melradex.Software.Cad.ComponentManager.Config.Load().UserCulture;
			//Set the (localised) application name
			ApplicationName = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_ComponentManager;


			//Get the Addin attribute
			AddinAttribute addinAttr = null;
			// GetCustomAttributes(false) ignores inherited attributes, so the Addin attribute must
			// sit on this concrete class. The first match wins.
			foreach (System.Attribute attr in GetType().GetCustomAttributes(false))
			{
				if (attr is AddinAttribute)
				{
					addinAttr = attr as AddinAttribute;
					break;
				}
			}
			// Without the attribute there is no required version to check, so initialisation stops
			// and no component manager is created.
			if (addinAttr == null)
			{
				throw new Exception("No AddIn attribute defined");
			}


			//Check SolidWorks version high enough
			if (!SolidWorksVersion.IsBefore(addinAttr.SolidWorksVersion - 1991))
			{
				// With the attribute value 2016, this fails unless SolidWorksVersion.IsBefore(25)
				// holds. The running version must be below the value derived from the attribute.
				throw new ApplicationException(string.Format("Due to API changings the {0} cannot run with {1}.",
					ApplicationName,
					SolidWorksVersion.Version));
			}
			// With the attribute value 2016, this fails unless IsAtLeast(24) holds. Together with
			// the check above, the running version must be at least 24 and before 25. The message
			// names the minimum through VersionString(24).
			if (!SolidWorksVersion.IsAtLeast(addinAttr.SolidWorksVersion - 1992))
			{
				throw new ApplicationException(string.Format("The {0} can not run with {1}.\nAt least {2} is required.",
					ApplicationName,
					SolidWorksVersion.Version,
					SolidWorksVersion.VersionString(addinAttr.SolidWorksVersion - 1992)));
			}


			//Create manager
			ComponentManager = new SolidWorksComponentManager(this);
		}
		/// <summary>
		/// ComponentManager stays null if InitAddin threw before creating it, so the null check
		/// lets exit run after a failed start.
		/// </summary>
		protected override void ExitAddin()
		{
			//Free manager
			if (ComponentManager != null)
			{
				ComponentManager.Dispose();
				// Clearing the reference after Dispose keeps a second ExitAddin from disposing the
				// manager twice.
				ComponentManager = null;
			}
		}

		/// <summary>
		/// Creates all attribute definitions this add-in uses.
		/// </summary>
		/// <param name="attributeManager">The attribute manager.</param>
		protected override void CreateAttributeDefinitions(AttributeManager attributeManager)
		{
			// The base definitions are created before this add-in's own.
			base.CreateAttributeDefinitions(attributeManager);

			// The object is not kept here; it is constructed with the attribute manager it belongs
			// to.
			new ComponentIdentificationAttributeDefinition(attributeManager);
		}
		/// <summary>
		/// Create all precondition this add-in uses.
		/// </summary>
		/// <param name="commandManager">The command manager.</param>
		protected override void CreateCommandPreconditions(CommandManager commandManager)
		{
			// The base preconditions come first; command definitions look preconditions up later
			// by type, as InsertComponentCommandDefinition does.
			base.CreateCommandPreconditions(commandManager);

			new ActiveDocumentIsComponentPrecondition(commandManager);
		}
		/// <summary>
		/// Creates all commands this add-in uses.
		/// </summary>
		/// <param name="commandManager">The command manager.</param>
		protected override void CreateCommands(CommandManager commandManager)
		{
			// The instances are discarded here, but DefineUserInterface finds them again through
			// CommandManager.FindCommandDefinition by type, e.g. typeof(HelpCommandDefinition). A
			// definition that is not created cannot be placed in the interface.
			new HelpCommandDefinition(commandManager);
			new AboutCommandDefinition(commandManager);
			new CreateComponentCommandDefinition(commandManager);
			new InsertComponentCommandDefinition(commandManager);
			new EditComponentCommandDefinition(commandManager);
			new RemoveComponentCommandDefinition(commandManager);
			new DefineComponentDefinitionCommandDefinition(commandManager);
			new EditComponentDefinitionCommandDefinition(commandManager);
			new RemoveComponentDefinitionCommandDefinition(commandManager);
		}
		/// <summary>
		/// Defines the user interface this add-in uses.
		/// </summary>
		/// <param name="userInterfaceManager">The user interface manager.</param>
		protected override void DefineUserInterface(UserInterfaceManager userInterfaceManager)
		{
			CommandManager cmdMgr = userInterfaceManager.CommandManager;
			// SeparatorCommandDefinition is not created in CreateCommands above, but it is looked
			// up the same way.
			CommandDefinition cmdSeparator = cmdMgr.FindCommandDefinition(typeof(SeparatorCommandDefinition));
			CommandDefinition cmdHelp = cmdMgr.FindCommandDefinition(typeof(HelpCommandDefinition));
			CommandDefinition cmdAbout = cmdMgr.FindCommandDefinition(typeof(AboutCommandDefinition));
			CommandDefinition cmdCreate = cmdMgr.FindCommandDefinition(typeof(CreateComponentCommandDefinition));
			CommandDefinition cmdEdit = cmdMgr.FindCommandDefinition(typeof(EditComponentCommandDefinition));
			CommandDefinition cmdInsert = cmdMgr.FindCommandDefinition(typeof(InsertComponentCommandDefinition));
			CommandDefinition cmdDefine = cmdMgr.FindCommandDefinition(typeof(DefineComponentDefinitionCommandDefinition));
			CommandDefinition cmdRedefine = cmdMgr.FindCommandDefinition(typeof(EditComponentDefinitionCommandDefinition));
			// cmdRemove holds the RemoveComponentDefinitionCommandDefinition, not the
			// component-removal command.
			CommandDefinition cmdRemove = cmdMgr.FindCommandDefinition(typeof(RemoveComponentDefinitionCommandDefinition));
			
			// Every document type except swDocSDM gets a separator, help and about entry appended
			// to the SolidWorks Tools menu.
			foreach (swDocumentTypes_e docType in Enum.GetValues(typeof(swDocumentTypes_e)))
			{
				if (docType != swDocumentTypes_e.swDocSDM)
				{
					userInterfaceManager.AddMenuItem(cmdSeparator, docType, userInterfaceManager.GetSolidWorksMenu(swMenuIdentifiers_e.swMenuIdentifierTools), -1);
					userInterfaceManager.AddMenuItem(cmdHelp, docType, userInterfaceManager.GetSolidWorksMenu(swMenuIdentifiers_e.swMenuIdentifierTools), -1);
					userInterfaceManager.AddMenuItem(cmdAbout, docType, userInterfaceManager.GetSolidWorksMenu(swMenuIdentifiers_e.swMenuIdentifierTools), -1);
				}
			}
			
			// The nested braces below only scope variables; every block runs. The no-document menu
			// offers create, redefine and remove, but not edit or insert, which need an open
			// model.
			UserInterfaceMenu menuNoDoc = userInterfaceManager.AddDefaultNoDocumentMenu(Resources.Message_ComponentManager_Menu, Resources.Message_ComponentManager_MenuDescription, Resources.Message_ComponentManager_MenuShortDescriptioon);
			menuNoDoc.SetResourceBitmaps("Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainSmall.bmp", "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainLarge.bmp", GetType().Assembly);
			menuNoDoc.AddCommand(cmdCreate);
			menuNoDoc.AddCommand(cmdSeparator);
			menuNoDoc.AddCommand(cmdRedefine);
			menuNoDoc.AddCommand(cmdRemove);
			{
				// The part menu adds edit and define to the no-document set.
				UserInterfaceMenu menuPart = userInterfaceManager.AddDefaultPartMenu(Resources.Message_ComponentManager_Menu, Resources.Message_ComponentManager_MenuDescription, Resources.Message_ComponentManager_MenuShortDescriptioon);
				menuPart.SetResourceBitmaps("Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainSmall.bmp", "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainLarge.bmp", GetType().Assembly);
				menuPart.AddCommand(cmdCreate);
				menuPart.AddCommand(cmdEdit);
				menuPart.AddCommand(cmdSeparator);
				menuPart.AddCommand(cmdDefine);
				menuPart.AddCommand(cmdRedefine);
				menuPart.AddCommand(cmdRemove);
				{
					// Only the assembly menu also offers insert. InsertComponentCommandDefinition
					// carries an edit-assembly precondition.
					UserInterfaceMenu menuAsm = userInterfaceManager.AddDefaultAssemblyMenu(Resources.Message_ComponentManager_Menu, Resources.Message_ComponentManager_MenuDescription, Resources.Message_ComponentManager_MenuShortDescriptioon);
					menuAsm.SetResourceBitmaps("Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainSmall.bmp", "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainLarge.bmp", GetType().Assembly);
					menuAsm.AddCommand(cmdCreate);
					menuAsm.AddCommand(cmdInsert);
					menuAsm.AddCommand(cmdEdit);
					menuAsm.AddCommand(cmdSeparator);
					menuAsm.AddCommand(cmdDefine);
					menuAsm.AddCommand(cmdRedefine);
					menuAsm.AddCommand(cmdRemove);
					{
						// This context menu applies to assembly and in-context templates when
						// components are selected, and offers only edit.
						UserInterfaceContextMenu menuContex = userInterfaceManager.AddContextMenu(Resources.Message_ComponentManager_ContextMenu, Resources.Message_ComponentManager_ContextMenuDescription, Resources.Message_ComponentManager_ContextMenuShortDescription, swDocTemplateTypes_e.swDocTemplateTypeASSEMBLY | swDocTemplateTypes_e.swDocTemplateTypeINCONTEXT, swSelectType_e.swSelCOMPONENTS, "");
						menuContex.SetResourceBitmaps("Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainSmall.bmp", "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainLarge.bmp", GetType().Assembly);
						menuContex.AddCommand(cmdEdit);
						{
							// The toolbar holds all seven commands. The tab boxes below take their
							// items from this toolbar, so it has to exist before them.
							UserInterfaceToolbar toolbarNoDoc = userInterfaceManager.AddToolbar(Resources.Message_ComponentManager_Toolbar, Resources.Message_ComponentManager_ToolbarDescription, Resources.Message_ComponentManager_ToolbarShortDescription);
							toolbarNoDoc.SetResourceBitmaps("Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainSmall.bmp", "Melradex.Software.Cad.ComponentManager.SolidWorks.Images.ComponentMainLarge.bmp", GetType().Assembly);
							toolbarNoDoc.DockingState = swToolbarDockStatePosition_e.swComCommandBar_Docked;
							toolbarNoDoc.AddCommand(cmdCreate);
							toolbarNoDoc.AddCommand(cmdInsert);
							toolbarNoDoc.AddCommand(cmdEdit);
							toolbarNoDoc.AddCommand(cmdSeparator);
							toolbarNoDoc.AddCommand(cmdDefine);
							toolbarNoDoc.AddCommand(cmdRedefine);
							toolbarNoDoc.AddCommand(cmdRemove);
							{
								// The assembly tab splits commands into two boxes: create, insert
								// and edit, then define, redefine and remove.
								UserInterfaceTab tabAll = userInterfaceManager.AddTab("MelradexComponentManager", Resources.Message_ComponentManager_Tab, swDocumentTypes_e.swDocASSEMBLY);
								{
									UserInterfaceTabBox boxAll = tabAll.AddTabBox();
									boxAll.AddCommandItem(toolbarNoDoc, cmdCreate, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									boxAll.AddCommandItem(toolbarNoDoc, cmdInsert, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									boxAll.AddCommandItem(toolbarNoDoc, cmdEdit, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									{
										UserInterfaceTabBox boxRoot = tabAll.AddTabBox();
										boxRoot.AddCommandItem(toolbarNoDoc, cmdDefine, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
										boxRoot.AddCommandItem(toolbarNoDoc, cmdRedefine, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
										boxRoot.AddCommandItem(toolbarNoDoc, cmdRemove, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									}
								}
								// The part tab reuses the assembly tab's identifier and title for
								// part documents, and leaves out insert.
								UserInterfaceTab tabPart = userInterfaceManager.AddTab("MelradexComponentManager", Resources.Message_ComponentManager_Tab, swDocumentTypes_e.swDocPART);
								{
									UserInterfaceTabBox boxAll = tabPart.AddTabBox();
									boxAll.AddCommandItem(toolbarNoDoc, cmdCreate, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									boxAll.AddCommandItem(toolbarNoDoc, cmdEdit, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									{
										UserInterfaceTabBox boxRoot = tabPart.AddTabBox();
										boxRoot.AddCommandItem(toolbarNoDoc, cmdDefine, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
										boxRoot.AddCommandItem(toolbarNoDoc, cmdRedefine, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
										boxRoot.AddCommandItem(toolbarNoDoc, cmdRemove, swCommandTabButtonTextDisplay_e.swCommandTabButton_TextBelow);
									}
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// COM registration calls this hook; it registers the add-in type with SolidWorks under the
		/// GUID of the registered type.
		/// </summary>
		[ComRegisterFunction]
		public static void RegisterFunction(Type t)
		{
			RegisterForSolidWorks(typeof(ComponentManagerAddin), t.GUID.ToString());			
		}
		[ComUnregisterFunction]
		public static void UnregisterFunction(Type t)
		{
			UnregisterForSolidWorks(typeof(ComponentManagerAddin), t.GUID.ToString());
		}


		/// <summary>
		/// The explicit ISwAddin implementations only forward to the base class's connect and
		/// disconnect logic, which SolidWorks calls through the COM interface.
		/// </summary>
		bool ISwAddin.ConnectToSW(object addin, int cookie)
		{
			return ConnectToSW(addin, cookie);
		}
		bool ISwAddin.DisconnectFromSW()
		{
			return DisconnectFromSW();
		}
	}
}
