using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility
{
    /// <summary>
    /// Opening, closing, saving and copying SolidWorks documents, and checks on their state.
    /// </summary>
    public static class Documents
    {
        #region Document Types and Units

        /// <summary>The document type of a file name by its extension; swDocNONE for others.</summary>
        public static swDocumentTypes_e GetDocumentType(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".sldprt":
                    return swDocumentTypes_e.swDocPART;
                case ".sldasm":
                    return swDocumentTypes_e.swDocASSEMBLY;
                case ".slddrw":
                    return swDocumentTypes_e.swDocDRAWING;
                default:
                    return swDocumentTypes_e.swDocNONE;
            }
        }

        /// <summary>The sign of the document's length ("mm", "cm", "m", "in", "ft") or angle unit ("°", "rad").</summary>
        public static string GetDocumentUnitsString(this ModelDoc2 modelDocument, swUserUnitsType_e unitsType)
        {
            if (unitsType == swUserUnitsType_e.swAngleUnit)
            {
                return modelDocument.GetUserPreferenceIntegerValue((int)swUserPreferenceIntegerValue_e.swUnitsAngular) == (int)swAngleUnit_e.swRADIANS ? "rad" : "°";
            }
            switch ((swLengthUnit_e)modelDocument.GetUserPreferenceIntegerValue((int)swUserPreferenceIntegerValue_e.swUnitsLinear))
            {
                case swLengthUnit_e.swCM:
                    return "cm";
                case swLengthUnit_e.swMETER:
                    return "m";
                case swLengthUnit_e.swINCHES:
                    return "in";
                case swLengthUnit_e.swFEET:
                    return "ft";
                default:
                    return "mm";
            }
        }

        #endregion

        #region Opening and Closing

        /// <summary>Opens a document (or takes the open one) and makes it active.</summary>
        /// <exception cref="ApplicationException">It cannot be opened.</exception>
        public static ModelDoc2 OpenDocument(this ISldWorks solidWorks, string fileName)
        {
            int errors = 0;
            int warnings = 0;
            ModelDoc2 modelDocument = solidWorks.OpenDoc6(fileName, (int)GetDocumentType(fileName), (int)swOpenDocOptions_e.swOpenDocOptions_Silent, "", ref errors, ref warnings);
            if (modelDocument == null)
            {
                throw new ApplicationException(string.Format("The document '{0}' cannot be opened (error {1}).", fileName, errors));
            }
            return modelDocument;
        }

        /// <summary>Opens a document without showing it.</summary>
        public static ModelDoc2 OpenDocumentHidden(this ISldWorks solidWorks, string fileName)
        {
            int type = (int)GetDocumentType(fileName);
            solidWorks.DocumentVisible(false, type);
            try
            {
                return solidWorks.OpenDocument(fileName);
            }
            finally
            {
                solidWorks.DocumentVisible(true, type);
            }
        }

        /// <summary>Makes an open document the active one.</summary>
        public static void ActivateDocument(this ISldWorks solidWorks, ModelDoc2 modelDocument)
        {
            int errors = 0;
            if (solidWorks.ActivateDoc2(NameOf(modelDocument), true, ref errors) == null)
            {
                throw new ApplicationException(string.Format("The document '{0}' cannot be activated (error {1}).", NameOf(modelDocument), errors));
            }
        }

        /// <summary>The open document of this file, or null.</summary>
        public static ModelDoc2 FindOpenDocument(this ISldWorks solidWorks, string fileName)
        {
            return solidWorks.GetOpenDocumentByName(fileName) as ModelDoc2;
        }

        /// <summary>Closes a document without saving and clears the reference.</summary>
        public static void CloseDocument(this ISldWorks solidWorks, ref ModelDoc2 modelDocument)
        {
            solidWorks.CloseDoc(NameOf(modelDocument));
            modelDocument = null;
        }

        private static string NameOf(ModelDoc2 modelDocument)
        {
            string path = modelDocument.GetPathName();
            return string.IsNullOrEmpty(path) ? modelDocument.GetTitle() : path;
        }

        #endregion

        #region Files

        /// <summary>
        /// Copies document files (source to target) so that the copies refer to each other instead of
        /// the sources.
        /// </summary>
        public static void CopyDocumentsAndReplaceReferences(this ISldWorks solidWorks, Dictionary<string, string> sourceToTarget)
        {
            string[] sources = sourceToTarget.Keys.ToArray();
            string[] targets = sourceToTarget.Values.ToArray();
            foreach (KeyValuePair<string, string> copy in sourceToTarget)
            {
                if (solidWorks.CopyDocument(copy.Key, copy.Value, sources, targets, 0) != 0)
                {
                    throw new ApplicationException(string.Format("The document '{0}' cannot be copied to '{1}'.", copy.Key, copy.Value));
                }
            }
        }

        /// <summary>
        /// The preview of a document's configuration, or null; it is drawn into %TEMP%\&lt;name&gt;View.bmp.
        /// </summary>
        public static Bitmap GetDocumentPreview(this ISldWorks solidWorks, string fileName, string configurationName)
        {
            string bitmapFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(fileName) + "View.bmp");
            if (!solidWorks.GetPreviewBitmapFile(fileName, configurationName, bitmapFile))
            {
                return null;
            }
            using (Image image = Image.FromFile(bitmapFile))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>Saves the document silently.</summary>
        /// <exception cref="ApplicationException">It cannot be saved.</exception>
        public static void SaveDocument(this ModelDoc2 modelDocument)
        {
            int errors = 0;
            int warnings = 0;
            if (!modelDocument.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref errors, ref warnings))
            {
                throw new ApplicationException(string.Format("The document '{0}' cannot be saved (error {1}).", NameOf(modelDocument), errors));
            }
        }

        #endregion

        #region State

        public static bool NeedsRebuild(this ModelDoc2 modelDocument)
        {
            return modelDocument.Extension.NeedsRebuild2 != 0;
        }

        /// <summary>True if the document has unsaved changes.</summary>
        public static bool IsDirty(this ModelDoc2 modelDocument)
        {
            return modelDocument.GetSaveFlag();
        }

        /// <summary>True if the document has a file.</summary>
        public static bool IsSavedAtLeastOnce(this ModelDoc2 modelDocument)
        {
            return !string.IsNullOrEmpty(modelDocument.GetPathName());
        }

        /// <summary>True if a freeze bar holds any feature.</summary>
        public static bool HasFroozenFeatures(this ModelDoc2 modelDocument)
        {
            return Features(modelDocument).Any(f => f.IsFrozen());
        }

        /// <summary>The features of the document, from the top of the feature tree.</summary>
        internal static IEnumerable<Feature> Features(ModelDoc2 modelDocument)
        {
            for (Feature feature = (Feature)modelDocument.FirstFeature(); feature != null; feature = (Feature)feature.GetNextFeature())
            {
                yield return feature;
            }
        }

        /// <summary>True if a later SolidWorks version saved the document.</summary>
        public static bool IsFutureVersion(ModelDoc2 modelDocument)
        {
            return modelDocument.Extension.IsFutureVersion();
        }

        /// <summary>True if a component that is not suppressed has no loaded model.</summary>
        public static bool HasUnloadedComponents(this AssemblyDoc assembly)
        {
            return Components(assembly).Any(c => c.GetSuppression() != (int)swComponentSuppressionState_e.swComponentSuppressed && c.GetModelDoc2() == null);
        }

        /// <summary>True if a component's model was saved by a later SolidWorks version.</summary>
        public static bool HasFutureVersionComponents(this AssemblyDoc assembly)
        {
            return Components(assembly).Select(c => c.GetModelDoc2() as ModelDoc2).Any(m => m != null && IsFutureVersion(m));
        }

        private static IEnumerable<Component2> Components(AssemblyDoc assembly)
        {
            return ((object[])assembly.GetComponents(false) ?? new object[0]).Cast<Component2>();
        }

        #endregion
    }
}
