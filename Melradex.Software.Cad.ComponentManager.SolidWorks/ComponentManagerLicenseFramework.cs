/*
 * Checks licenses for the add-in's commands through a separate SolidWorks add-in that is looked up
 * by its COM class GUID. GrantLicense is called with a command definition and returns quietly for
 * commands that are not license protected. Protected commands need a LicenseManager from
 * ObtainLicenseManager. That method connects to the other add-in on first use, loading it from its
 * registered DLL path if SolidWorks has not loaded it yet, and keeps the add-in object in a field
 * for later calls. Every failure ends in an InvalidOperationException, so the caller must treat a
 * thrown exception as a refused license.
 */
using System;
using Microsoft.Win32;
using SolidWorks.Interop.swconst;
using Melradex.Software.Cad.ComponentManager;
using Melradex.Software.Shared.Cad.Addin.SolidWorks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.CommandFramework;
using SolidWorks.Interop.sldworks;
using Melradex.Software.Shared.Cad.Tools.SheetMetalSDK;
using Melradex.Software.Shared.Tools.Localisation.Properties;
using IMelradexShm=Melradex.Software.Shared.Cad.Tools.SheetMetalSDK.IMelradexShm;
namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    /// <summary>
    /// This is the class managing the license on the addin.
    /// </summary>
    /// <seealso cref="Melradex.Software.Shared.Cad.Addin.SolidWorks.ILicenseFramework" />
    internal class ComponentManagerLicenseFramework : ILicenseFramework, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Used both to ask SolidWorks for the loaded add-in object and to build the registry path
        /// of the add-in's COM registration.
        /// </summary>
        private const string _melradexSheetmetalWorksAddinGUID = "{90860817-4715-4F77-9970-E8362EC7335B}";
        private ComponentManagerAddin _addin;
        /// <summary>
        /// Cached add-in object; it stays null until ObtainLicenseManager first connects, and
        /// Dispose clears it again.
        /// </summary>
        private object _melradexSheetmetalWorksAddin;
        

        #endregion Private Fields

        #region Public Constructors

        /// <summary>Initializes a new instance of the <see cref="ComponentManagerLicenseFramework"/> class.</summary>
        /// <param name="addin">The addin.</param>
        public ComponentManagerLicenseFramework(ComponentManagerAddin addin)
        {
            _addin = addin;
            _melradexSheetmetalWorksAddin = null;
        }

        #endregion Public Constructors

        #region Public Methods

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Grants the license.
        /// </summary>
        /// <param name="commandDefinition">The command definition.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void GrantLicense(CommandDefinition commandDefinition)
        {

            // Unprotected commands skip the lookup entirely, so they run even when the license
            // add-in is not installed.
            if (commandDefinition.IsLicenseProtected)
            {
                var licenseManager = ObtainLicenseManager();
                // ObtainLicenseManager can also throw its own "Can not connect License Manager."
                // exception, which reaches the caller before this check.
                if (licenseManager == null)
                {
                    throw new InvalidOperationException(string.Format(Resources.Message_CommandFrameWork_1, commandDefinition.DisplayName));
                }


                // License gültig ?
                if (!licenseManager.CheckLicense())
                {
                    throw new InvalidOperationException(string.Format(Resources.Message_CommandFrameWork_1, commandDefinition.DisplayName));
                }


            }
        }
        

        /// <summary>
        /// Only drops the references; the license add-in stays loaded in SolidWorks.
        /// </summary>
        public void Dispose()
        {
            _melradexSheetmetalWorksAddin = null;
            _addin = null;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Connects only while the cached object is null. Later calls reuse it but still build a
        /// new LicenseManager each time.
        /// </summary>
        private LicenseManager ObtainLicenseManager()
        {
            if (_melradexSheetmetalWorksAddin == null)
            {
                var addin = (ISldWorks)_addin.SolidWorks;

                // Returns null when SolidWorks has not loaded the add-in, which starts the
                // registry fallback below.
                var swaddinObject = addin.GetAddInObject(_melradexSheetmetalWorksAddinGUID);
                if (swaddinObject == null)
                {
                    // Spiaw not connected
                    // try to connect spiaw
                    var inprocServerRegKey =
                        Registry.ClassesRoot.OpenSubKey(@"CLSID\" + _melradexSheetmetalWorksAddinGUID + @"\" + "InprocServer32");

                    // A missing COM registration or an empty registered path leaves swaddinObject
                    // null, which ends in the exception below.
                    if (inprocServerRegKey != null)
                    {
                        // read registered path
                        var melradexAddinDllPath = (string)inprocServerRegKey.GetValue(null);
                        if (!string.IsNullOrEmpty(melradexAddinDllPath))
                        {
                            // connect to spiaw
                            addin.LoadAddIn(melradexAddinDllPath);
                            // Asks again after loading, because LoadAddIn itself does not hand
                            // back the add-in object.
                            swaddinObject = addin.GetAddInObject(_melradexSheetmetalWorksAddinGUID);
                        }
                    }
                }

                if (swaddinObject == null)
                {
                    throw new InvalidOperationException("Can not connect License Manager.");
                }

                _melradexSheetmetalWorksAddin = (IMelradexShm)swaddinObject;

                if (_melradexSheetmetalWorksAddin == null)
                {
                    throw new InvalidOperationException("Can not connect License Manager.");
                }
            }
            // The two string arguments go unchanged to every LicenseManager this method creates.
            return new LicenseManager((IMelradexShm)_melradexSheetmetalWorksAddin, "3", "2000");
        }
        #endregion Private Methods

        
    }
}
