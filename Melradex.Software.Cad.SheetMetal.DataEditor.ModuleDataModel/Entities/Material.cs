/*
 * Represents a named material that owns sheets and formulas. Setting a Sheet's Material through
 * SetParent fills Sheets here. Both ToString overloads return the name for display. Dependents
 * returns the sheets and formulas, so they are removed together with the material.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// A material with its sheets and formulas.
    /// </summary>
    [Serializable]
    public class Material : SheetMetalEntity, IMaterial
    {
        private string name;
        private double? density;
        private bool isDefaultMaterial;
        /// <summary>
        /// Never null: the setter turns null into an empty array and stores a new array built with
        /// ToArray. Later changes to the caller's sequence therefore do not show here.
        /// </summary>
        private string[] cadMaterialNames = new string[0];
        private readonly ObservableCollection<ISheet> sheets = new ObservableCollection<ISheet>();
        private readonly ObservableCollection<IFormulary> formulas = new ObservableCollection<IFormulary>();

        public Material(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public double? Density
        {
            get { return density; }
            set { Set(ref density, value); }
        }

        public bool IsDefaultMaterial
        {
            get { return isDefaultMaterial; }
            set { Set(ref isDefaultMaterial, value); }
        }

        public IEnumerable<string> CadMaterialNames
        {
            get { return cadMaterialNames; }
            set { Set(ref cadMaterialNames, value == null ? new string[0] : value.ToArray()); }
        }

        public ObservableCollection<ISheet> Sheets
        {
            get { return sheets; }
        }

        public ObservableCollection<IFormulary> Formulas
        {
            get { return formulas; }
        }

        /// <summary>
        /// Copies the material without its sheets and formulas.
        /// </summary>
        public IMaterial Copy()
        {
            // The copy keeps name, density and the default flag, and it shares the same CAD name
            // array. Only ObservableCollection fields are emptied.
            return CopyEntity<Material>();
        }

        /// <summary>
        /// The format and provider are ignored.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return name;
        }

        public override string ToString()
        {
            return name;
        }

        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            return sheets.Concat<object>(formulas).Cast<SheetMetalEntity>();
        }
    }
}
