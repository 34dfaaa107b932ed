/*
 * Material with density, CAD material names, sheets and formulas; Density is nullable, and
 * IFormattable lets it be formatted with a format string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IMaterial : ISheetMetalData, IHasName, IFormattable
    {
        string Name { get; set; }
        Double? Density { get; set; }
        bool IsDefaultMaterial { get; set;}
        IEnumerable<string> CadMaterialNames { get; set; }
        ObservableCollection<ISheet> Sheets { get; }
        ObservableCollection<IFormulary> Formulas { get; }
        IMaterial Copy();
    }
}
