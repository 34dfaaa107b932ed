/*
 * Models bending tools as an entity graph: dies and pistons share the Tool base, sit in die or
 * piston groups, appear in named tool lists, and are preferred for a sheet through
 * DefaultToolPair. Each link to a parent goes through SetParent, which also receives a selector
 * for the parent's collection on the other end of that link. Groups hold the bendings and formulas
 * measured or defined for them, and these, with each tool's default pairs, are what Dependents
 * reports for the SheetMetalEntity base. ToolPair and ToolGroupPair are plain holders, not
 * entities, that queries return.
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
    /// Common part of dies and pistons.
    /// </summary>
    [Serializable]
    public abstract class Tool : SheetMetalEntity, ITool
    {
        private string name;
        private BendToolType toolType;
        /// <summary>
        /// Read-only and without a setter, so membership changes only by editing this collection;
        /// unlike defaultToolPairs it is not returned by Dependents.
        /// </summary>
        private readonly ObservableCollection<IToolList> toolLists = new ObservableCollection<IToolList>();
        private readonly ObservableCollection<IDefaultToolPair> defaultToolPairs = new ObservableCollection<IDefaultToolPair>();

        /// <summary>
        /// Assigns the field directly rather than through Name, so construction does not pass
        /// through Set.
        /// </summary>
        protected Tool(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public BendToolType ToolType
        {
            get { return toolType; }
            set { Set(ref toolType, value); }
        }

        public ObservableCollection<IToolList> ToolLists
        {
            get { return toolLists; }
        }

        public ObservableCollection<IDefaultToolPair> DefaultToolPairs
        {
            get { return defaultToolPairs; }
        }

        /// <summary>
        /// Only the default pairs count as dependents of a tool; tool lists and the group are left
        /// out. The cast is lazy, so an element that is not a SheetMetalEntity throws
        /// InvalidCastException only when the result is enumerated.
        /// </summary>
        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            return defaultToolPairs.Cast<SheetMetalEntity>();
        }
    }

    /// <summary>
    /// A die tool.
    /// </summary>
    [Serializable]
    public class ToolDie : Tool, IToolDie
    {
        private IToolDieGroup toolDieGroup;

        public ToolDie(string name) : base(name)
        {
        }

        public IToolDieGroup ToolDieGroup
        {
            get { return toolDieGroup; }
            // The selector names the group's ToolDies, the collection on the other end of this
            // link.
            set { SetParent(ref toolDieGroup, value, group => group.ToolDies); }
        }

        /// <summary>
        /// Creates a copy without the lists.
        /// </summary>
        public IToolDie Copy()
        {
            return CopyEntity<ToolDie>();
        }
    }

    /// <summary>
    /// A piston (punch) tool.
    /// </summary>
    [Serializable]
    public class ToolPiston : Tool, IToolPiston
    {
        private IToolPistonGroup toolPistonGroup;

        public ToolPiston(string name) : base(name)
        {
        }

        public IToolPistonGroup ToolPistonGroup
        {
            get { return toolPistonGroup; }
            // Same pattern as ToolDie, but through the piston group's ToolPistons.
            set { SetParent(ref toolPistonGroup, value, group => group.ToolPistons); }
        }

        /// <summary>
        /// Creates a copy without the lists.
        /// </summary>
        public IToolPiston Copy()
        {
            return CopyEntity<ToolPiston>();
        }
    }

    /// <summary>
    /// Common part of die and piston groups.
    /// </summary>
    [Serializable]
    public abstract class ToolGroup : SheetMetalEntity
    {
        private string name;
        /// <summary>
        /// Bendings with this group as die or piston group; ToolGroupBending links to them through
        /// its ToolDieGroup and ToolPistonGroup setters.
        /// </summary>
        private readonly ObservableCollection<IToolGroupBending> toolGroupBendings = new ObservableCollection<IToolGroupBending>();
        private readonly ObservableCollection<IFormulary> formulas = new ObservableCollection<IFormulary>();

        protected ToolGroup(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public ObservableCollection<IToolGroupBending> ToolGroupBendings
        {
            get { return toolGroupBendings; }
        }

        public ObservableCollection<IFormulary> Formulas
        {
            get { return formulas; }
        }

        /// <summary>
        /// The two collections have different element types, so Concat&lt;object&gt; joins them
        /// before the single cast; every element of either one must be a SheetMetalEntity.
        /// </summary>
        internal override IEnumerable<SheetMetalEntity> Dependents()
        {
            return toolGroupBendings.Concat<object>(formulas).Cast<SheetMetalEntity>();
        }
    }

    /// <summary>
    /// A group of dies.
    /// </summary>
    [Serializable]
    public class ToolDieGroup : ToolGroup, IToolDieGroup
    {
        /// <summary>
        /// Not part of Dependents: only bendings and formulas from the base are.
        /// </summary>
        private readonly ObservableCollection<IToolDie> toolDies = new ObservableCollection<IToolDie>();

        public ToolDieGroup(string name) : base(name)
        {
        }

        public ObservableCollection<IToolDie> ToolDies
        {
            get { return toolDies; }
        }

        /// <summary>
        /// Creates a copy without the lists.
        /// </summary>
        public IToolDieGroup Copy()
        {
            return CopyEntity<ToolDieGroup>();
        }
    }

    /// <summary>
    /// A group of pistons.
    /// </summary>
    [Serializable]
    public class ToolPistonGroup : ToolGroup, IToolPistonGroup
    {
        /// <summary>
        /// As with ToolDies in ToolDieGroup, this collection is left out of Dependents.
        /// </summary>
        private readonly ObservableCollection<IToolPiston> toolPistons = new ObservableCollection<IToolPiston>();

        public ToolPistonGroup(string name) : base(name)
        {
        }

        public ObservableCollection<IToolPiston> ToolPistons
        {
            get { return toolPistons; }
        }

        /// <summary>
        /// Creates a copy without the lists.
        /// </summary>
        public IToolPistonGroup Copy()
        {
            return CopyEntity<ToolPistonGroup>();
        }
    }

    /// <summary>
    /// A named list of tools and the machines that use it.
    /// </summary>
    [Serializable]
    public class ToolList : SheetMetalEntity, IToolList
    {
        /// <summary>
        /// ToolList neither overrides Dependents nor has a Copy or parent setter, so its
        /// collections are plain membership lists.
        /// </summary>
        private string name;
        private string description;
        private readonly ObservableCollection<IToolDie> toolDies = new ObservableCollection<IToolDie>();
        private readonly ObservableCollection<IToolPiston> toolPistons = new ObservableCollection<IToolPiston>();
        private readonly ObservableCollection<IMachine> machines = new ObservableCollection<IMachine>();

        public ToolList(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public string Description
        {
            get { return description; }
            set { Set(ref description, value); }
        }

        public ObservableCollection<IToolDie> ToolDies
        {
            get { return toolDies; }
        }

        public ObservableCollection<IToolPiston> ToolPistons
        {
            get { return toolPistons; }
        }

        public ObservableCollection<IMachine> Machines
        {
            get { return machines; }
        }
    }

    /// <summary>
    /// A die and a piston.
    /// </summary>
    public class ToolPair : IToolPair
    {
        /// <summary>
        /// Not serializable and not an entity; GetToolPair builds a new one on each call.
        /// </summary>
        public IToolDie ToolDie { get; set; }

        public IToolPiston ToolPiston { get; set; }
    }

    /// <summary>
    /// A die group and a piston group.
    /// </summary>
    public class ToolGroupPair : IToolGroupPair
    {
        /// <summary>
        /// SheetMetalInterface.GetToolGroupPairs sorts by both group names, so pairs reaching it
        /// need both groups set.
        /// </summary>
        public IToolDieGroup ToolDieGroup { get; set; }

        public IToolPistonGroup ToolPistonGroup { get; set; }
    }

    /// <summary>
    /// The tool pair preferred for a sheet, on one machine or, without a machine, on every machine.
    /// </summary>
    [Serializable]
    public class DefaultToolPair : SheetMetalEntity, IDefaultToolPair
    {
        private IToolDie toolDie;
        private IToolPiston toolPiston;
        private ISheet sheet;
        private IMachine machine;

        public IToolDie ToolDie
        {
            get { return toolDie; }
            // Both die and piston link through the same Tool.DefaultToolPairs collection, on
            // different tools.
            set { SetParent(ref toolDie, value, tool => tool.DefaultToolPairs); }
        }

        public IToolPiston ToolPiston
        {
            get { return toolPiston; }
            set { SetParent(ref toolPiston, value, tool => tool.DefaultToolPairs); }
        }

        public ISheet Sheet
        {
            get { return sheet; }
            set { SetParent(ref sheet, value, owner => owner.DefaultToolPairs); }
        }

        public IMachine Machine
        {
            get { return machine; }
            // A null machine makes the pair apply to every machine in GetToolPair.
            set { SetParent(ref machine, value, owner => owner.DefaultToolPairs); }
        }

        public IDefaultToolPair Copy()
        {
            return CopyEntity<DefaultToolPair>();
        }

        /// <summary>
        /// The pair, if it applies to this sheet and machine (a pair without a machine applies to
        /// every machine); otherwise null.
        /// </summary>
        public IToolPair GetToolPair(ISheet sheet, IMachine machine)
        {
            // Interface operands use reference equality. For a pair with sheet S and no machine,
            // GetToolPair(S, M1) gives the pair and GetToolPair(S2, M1) gives null; with machine
            // M1 set, GetToolPair(S, M2) and GetToolPair(S, null) both give null.
            if (this.sheet != sheet || (this.machine != null && this.machine != machine))
            {
                return null;
            }

            // A fresh holder each time, so changing its properties does not touch this entity.
            return new ToolPair { ToolDie = toolDie, ToolPiston = toolPiston };
        }
    }
}
