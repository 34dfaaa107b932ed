/*
 * Models a bending machine whose tool list decides how it bends: MachineBendType reports tool-pair
 * bending when the list holds at least one die or piston. The three collections are created once
 * and have no setters, so callers change their contents but never replace them. Dependents returns
 * the items of all three as one sequence of SheetMetalEntity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// A bending machine with its tool list, bending tables, formulas and default tool pairs.
    /// </summary>
    [Serializable]
    public class Machine : SheetMetalEntity, IMachine
    {
        private string name;
        private bool isDefaultMachine;
        private IToolList toolList;
        /// <summary>
        /// Readonly and created with the machine, so bindings to these collections stay valid for
        /// its whole life.
        /// </summary>
        private readonly ObservableCollection<IMachineBending> machineBendings = new ObservableCollection<IMachineBending>();
        private readonly ObservableCollection<IFormulary> formulas = new ObservableCollection<IFormulary>();
        private readonly ObservableCollection<IDefaultToolPair> defaultToolPairs = new ObservableCollection<IDefaultToolPair>();

        public Machine(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        /// <summary>
        /// A machine whose tool list holds tools bends with tool pairs.
        /// </summary>
        public MachineBendType MachineBendType
        {
            get
            {
                // The tool list is read on each call, so adding or removing tools changes the
                // result without a notification from this property. A machine without a tool list,
                // or with an empty one, bends without tool pairs.
                return toolList != null && (toolList.ToolDies.Any() || toolList.ToolPistons.Any())
                    ? MachineBendType.ToolPairBendMachine
                    : MachineBendType.NoToolPairBendMachine;
            }
        }

        public bool IsDefaultMachine
        {
            get { return isDefaultMachine; }
            set { Set(ref isDefaultMachine, value); }
        }

        public IToolList ToolList
        {
            get { return toolList; }
            // Unlike Name, the value goes through SetParent, which is given the list's Machines
            // collection.
            set { SetParent(ref toolList, value, list => list.Machines); }
        }

        public ObservableCollection<IMachineBending> MachineBendings
        {
            get { return machineBendings; }
        }

        public ObservableCollection<IFormulary> Formulas
        {
            get { return formulas; }
        }

        public ObservableCollection<IDefaultToolPair> DefaultToolPairs
        {
            get { return defaultToolPairs; }
        }

        /// <summary>
        /// Copies the machine without its collections; the copy shares the tool list.
        /// </summary>
        public IMachine Copy()
        {
            return CopyEntity<Machine>();
        }

        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            // Concat<object> is needed because the three collections have different element types.
            // The order is bendings, formulas, then default tool pairs. Cast is lazy, so an item
            // that is not a SheetMetalEntity throws InvalidCastException only when the sequence is
            // enumerated.
            return machineBendings.Concat<object>(formulas).Concat(defaultToolPairs).Cast<SheetMetalEntity>();
        }
    }
}
