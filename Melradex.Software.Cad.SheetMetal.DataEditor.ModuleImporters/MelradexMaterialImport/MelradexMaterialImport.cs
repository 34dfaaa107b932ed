using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleImporters.MelradexMaterialImport
{
    /// <summary>
    /// Imports materials and sheets from a MELRADEX material text file; SourceConnectionString is
    /// the file's path.
    /// </summary>
    /// <remarks>
    /// The file is UTF-8 text, one record per line, fields separated by ';' and trimmed; blank
    /// lines and lines starting with '#' are skipped:
    /// <code>
    /// Material;&lt;material name&gt;[;&lt;density&gt;]
    /// Sheet;&lt;sheet name&gt;;&lt;thickness with unit&gt;;&lt;old MELRADEX material name&gt;
    /// </code>
    /// A sheet belongs to the material line above it. The density is a plain number; the thickness
    /// a number with a length unit (mm, cm, m, in, ft, yd; without one, mm), decimal point or comma.
    /// The old name is kept in ISheet.ImportedOldMelradexMaterialName. As in the TruTops import, an
    /// existing material of the same name is reused with its density, and an existing sheet of the
    /// material and thickness (without coating, foil or scratch-free mark) is reused when it has
    /// the same name (and takes the line's old name), else the line is skipped. Any other line, an empty field or a sheet before the first
    /// material is an error, and nothing of the file is kept.
    /// </remarks>
    public class MelradexMaterialImport : IImport
    {
        private readonly ILocalization localization;
        private readonly List<string> reportList = new List<string>();

        public MelradexMaterialImport()
        {
            localization = ServiceLocator.Current.GetInstance<ILocalization>();
        }

        #region IImport members
        public string SourceConnectionString { get; set; }

        public IRepository TargetRepository { get; set; }

        public ICollection<string> ImportReport { get { return reportList; } }
        #endregion

        #region public methods
        public bool ShowUserDefinedConnectionDlg()
        {
            string fileName;
            var interactionRequestProvider = ServiceLocator.Current.GetInstance<IInteractionRequestProvider>();
            bool result = interactionRequestProvider.TextInput(localization.GetLocalizedMelradexMessage(60566, "Auswahl MELRADEX Material Textdatei"),
                localization.GetLocalizedMelradexMessage(60567, "Geben Sie den Pfad der MELRADEX Material Textdatei ein."),
                localization.GetLocalizedMelradexMessage(60568, "Datei"), out fileName);
            SourceConnectionString = fileName;
            return result && File.Exists(fileName);
        }

        public void Import(IProgressStatus progress)
        {
            reportList.Clear();
            try
            {
                var lines = File.ReadAllLines(SourceConnectionString);
                progress.Maximum = 1.2 * lines.Length;
                progress.Minimum = 0;
                progress.Current = 0;
                TargetRepository.AutoDetectChangesEnabled = false;
                progress.Message = localization.GetLocalizedMelradexMessage(60577, "Import der Werkstoffe");

                IMaterial material = null;
                for (int i = 0; i < lines.Length; i++)
                {
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    progress.Current += 1;
                    var fields = lines[i].Split(';').Select(field => field.Trim()).ToArray();
                    double number = 0;
                    if (fields[0].Length == 0 || fields[0].StartsWith("#"))
                    {
                        continue;
                    }
                    else if (fields[0] == "Material" && fields.All(field => field.Length > 0) && (fields.Length == 2 || (fields.Length == 3 && PhysicalValue.TryParseStringToDouble(fields[2], out number))))
                    {
                        material = ReadMaterial(fields[1], fields.Length == 3 ? number : (double?)null);
                    }
                    else if (fields[0] == "Sheet" && fields.Length == 4 && fields.All(field => field.Length > 0) && material != null
                        && PhysicalValue.TryParse(fields[2], PhysicalUnit.SystemLengthUnit, out number))
                    {
                        ReadSheet(material, fields[1], number, fields[3]);
                    }
                    else
                    {
                        throw new InvalidOperationException(localization.GetLocalizedMelradexMessage(60569, "Zeile {0} ist ungültig: '{1}'", i + 1, lines[i]));
                    }
                }

                progress.CancellationToken.ThrowIfCancellationRequested();
                progress.Message = localization.GetLocalizedMelradexMessage(60561, "Die Daten werden gespeichert. Bitte warten...");
                TargetRepository.SaveChanges();

                reportList.Add(localization.GetLocalizedMelradexMessage(60585, "Daten erfolgreich importiert."));
                progress.Current = progress.Maximum;
            }
            catch (OperationCanceledException)
            {
                reportList.Add(localization.GetLocalizedMelradexMessage(60565, "Der Import wurde abgebrochen."));
                TargetRepository.RecreateInMemory();
                reportList.Add(localization.GetLocalizedMelradexMessage(60564, "Es wurden keine Daten importiert."));
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is IOException)
            {
                reportList.Add(localization.GetLocalizedMelradexMessage(60586, "Es ist ein Fehler aufgetreten."));
                reportList.Add(ex.Message);
                TargetRepository.RecreateInMemory();
            }
            finally
            {
                TargetRepository.AutoDetectChangesEnabled = true;
            }
        }
        #endregion

        #region private read methods
        private IMaterial ReadMaterial(string materialName, double? density)
        {
            var material = TargetRepository.GetMaterials(materialName).FirstOrDefault();
            if (material == null)
            {
                material = TargetRepository.CreateMaterial(materialName);
                material.Density = density;
                TargetRepository.Add(material);
            }
            return material;
        }

        private void ReadSheet(IMaterial material, string sheetName, double thickness, string oldMaterialName)
        {
            var sheet = TargetRepository.GetSheets(material.Name, thickness, Precisions.PrecisionDoubleType,
                Coating.None, FoilType.None, false, TargetRepository.AllowedUnitSystem).FirstOrDefault();
            if (sheet == null)
            {
                sheet = TargetRepository.CreateSheet(sheetName, thickness);
                sheet.Material = material;
                TargetRepository.Add(sheet);
            }
            if (sheet.Name == sheetName)
            {
                sheet.ImportedOldMelradexMaterialName = oldMaterialName;
            }
        }
        #endregion
    }
}
