/*
 * Keeps one database file as a list of live entity objects, in step with the last stored byte
 * image. Loading deserializes the image and merges it into the live objects by Id, so references
 * held elsewhere stay valid. The Create methods only build detached objects, which join through
 * Add or, at SaveChanges, by being reachable from a member. Remove walks Dependents and unlinks
 * the survivors, HasChanges compares per-object fingerprints with those of the last load or save,
 * and DoTransaction snapshots the list as bytes and merges it back when the operation fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// Keeps the whole data graph in memory and stores it with the BinarySerializer in the file
    /// &lt;DatabaseFolderPath&gt;/&lt;DatabaseName&gt;.sdf. A missing file is an empty database
    /// holding the options and the built-in attribute definitions.
    /// </summary>
    public class Repository : IRepository
    {
        /// <summary>
        /// Read on every use of DatabaseFileName, so the folder and name in effect at each load or
        /// save are the ones used.
        /// </summary>
        private readonly IDatabaseConnectionProvider connectionProvider;

        /// <summary>
        /// The objects in the repository; Serialize writes this list and every query filters it. It
        /// must stay in step with members, as SetEntities keeps it.
        /// </summary>
        private List<SheetMetalEntity> entities = new List<SheetMetalEntity>();

        /// <summary>
        /// The same objects as entities, for fast membership tests; in AddGraph, Add on this set
        /// both tests and marks an object as visited.
        /// </summary>
        private HashSet<SheetMetalEntity> members = new HashSet<SheetMetalEntity>();

        /// <summary>
        /// The stored image as last read or written; LoadEntity reloads from it.
        /// </summary>
        private byte[] storedImage;

        /// <summary>
        /// Fingerprint of each object by Id as of the last load or save; an Id missing here means
        /// the object was added since then.
        /// </summary>
        private Dictionary<Guid, string> storedFingerprints = new Dictionary<Guid, string>();

        /// <summary>
        /// connectionProvider must be set before RecreateInMemory, which reads the file it names;
        /// construction therefore already loads the database, or builds an empty one in memory
        /// without writing it.
        /// </summary>
        public Repository(IDatabaseConnectionProvider connectionProvider)
        {
            this.connectionProvider = connectionProvider;
            AutoDetectChangesEnabled = true;
            AllowedUnitSystem = UnitSystemFlags.All;
            RecreateInMemory();
        }

        public bool AutoDetectChangesEnabled { get; set; }

        public UnitSystemFlags AllowedUnitSystem { get; set; }

        /// <summary>
        /// Path.Combine joins with the platform separator, so folder Data and name Main give
        /// Data/Main.sdf or Data\Main.sdf.
        /// </summary>
        private string DatabaseFileName
        {
            get { return Path.Combine(connectionProvider.DatabaseFolderPath, connectionProvider.DatabaseName + ".sdf"); }
        }

        #region Create

        /// <summary>
        /// User definitions get type None, which tells them apart from the built-in Coating,
        /// FoilType and ScratchFree definitions of CreateEmptyDatabase; like every Create method,
        /// this does not add the object to the repository.
        /// </summary>
        public IAttributeDefinition CreateAttributeDefinition(string name, object defaultValue, Type reference)
        {
            return new AttributeDefinition(name, defaultValue, reference, MelradexAttributeDefinitionType.None);
        }

        public IDefaultToolPair CreateDefaultToolPair(IToolDie toolDie, IToolPiston toolPiston, ISheet sheet)
        {
            return new DefaultToolPair { ToolDie = toolDie, ToolPiston = toolPiston, Sheet = sheet };
        }

        public IFormulary CreateFormulary()
        {
            return new Formulary(AllowedUnitSystem);
        }

        public IFormulary CreateGeneralFormulary()
        {
            return CreateFormulary(FormularyAssignment.General, null, null, null, null);
        }

        public IFormulary CreateMachineFormulary(IMaterial material, IMachine machine)
        {
            return CreateFormulary(FormularyAssignment.Machine, material, machine, null, null);
        }

        public IFormulary CreateMaterialFormulary(IMaterial material)
        {
            return CreateFormulary(FormularyAssignment.Material, material, null, null, null);
        }

        public IFormulary CreateToolGroupCombinationFormulary(IMaterial material, IToolPistonGroup pistonGroup, IToolDieGroup dieGroup)
        {
            return CreateFormulary(FormularyAssignment.ToolGroupPair, material, null, pistonGroup, dieGroup);
        }

        /// <summary>
        /// The machine comes with a tool list of its own name.
        /// </summary>
        public IMachine CreateMachine(string name)
        {
            return new Machine(name) { ToolList = new ToolList(name) };
        }

        public IMachineBending CreateMachineBending(IMachine machine, ISheet sheet)
        {
            return new MachineBending { Machine = machine, Sheet = sheet };
        }

        public IMachineBendingProductionRadius CreateMachineBendingProductionRadius(IMachineBending machineBending, double inclusiveAngle, double productionRadius)
        {
            return new MachineBendingProductionRadius { MachineBending = machineBending, InclusiveAngle = inclusiveAngle, ProductionRadius = productionRadius };
        }

        public IMachineBendingShortening CreateMachineBendingShortening(IMachineBending machineBending, double inclusiveAngle, double modelRadius, double shortening)
        {
            return new MachineBendingShortening { MachineBending = machineBending, InclusiveAngle = inclusiveAngle, Radius = modelRadius, Shortening = shortening };
        }

        public IMachineBendingZShortening CreateMachineBendingZShortening(IMachineBending machineBending, double offset, double zshortening)
        {
            return new MachineBendingZShortening { MachineBending = machineBending, Offset = offset, ZShortening = zshortening };
        }

        public IMaterial CreateMaterial(string name)
        {
            return new Material(name);
        }

        /// <summary>
        /// The sheet is allowed in the repository's unit systems.
        /// </summary>
        public ISheet CreateSheet(string name, double thickness)
        {
            return new Sheet(name, thickness, AllowedUnitSystem);
        }

        public IToolDie CreateToolDie(string name)
        {
            return new ToolDie(name);
        }

        public IToolDieGroup CreateToolDieGroup(string name)
        {
            return new ToolDieGroup(name);
        }

        public IToolGroupBending CreateToolGroupBending(IToolDieGroup toolDieGroup, IToolPistonGroup toolPistonGroup, ISheet sheet)
        {
            // The setters go through SetParent, so the new bending is already in the
            // ToolGroupBendings list of each non-null sheet and group; a null argument leaves that
            // reference unset without a notification.
            return new ToolGroupBending { ToolDieGroup = toolDieGroup, ToolPistonGroup = toolPistonGroup, Sheet = sheet };
        }

        public IToolGroupBendingMeasurements CreateToolGroupBendingMeasurements(IToolGroupBending toolgroupBending, double inclusiveAngle, double productionRadius, double shortening)
        {
            // The parent is set first, so the measurement joins
            // toolgroupBending.ToolGroupBendingMeasurements; each of the three values then raises
            // PropertyChanged and ErrorsChanged.
            return new ToolGroupBendingMeasurements { ToolGroupBending = toolgroupBending, InclusiveAngle = inclusiveAngle, ProductionRadius = productionRadius, Shortening = shortening };
        }

        public IToolList CreateToolList(string name)
        {
            return new ToolList(name);
        }

        public IToolPiston CreateToolPiston(string name)
        {
            return new ToolPiston(name);
        }

        public IToolPistonGroup CreateToolPistonGroup(string name)
        {
            return new ToolPistonGroup(name);
        }

        #endregion

        #region Queries

        public ICollection<IAttributeDefinition> GetAttributeDefinitions()
        {
            return All<IAttributeDefinition>(null);
        }

        public ICollection<IDefaultToolPair> GetDefaultToolPairs()
        {
            return All<IDefaultToolPair>(null);
        }

        /// <summary>
        /// The formularies allowed in AllowedUnitSystem; likewise the assignment-specific queries.
        /// </summary>
        public ICollection<IFormulary> GetFormularies()
        {
            // The bitwise test keeps a formulary that shares at least one flag with
            // AllowedUnitSystem; one with no shared flag, or with no flags at all, is left out.
            return All<IFormulary>(null).Where(formulary => (formulary.AllowedUnitSystem & AllowedUnitSystem) != 0).ToList();
        }

        public ICollection<IFormulary> GetMachineFormularies()
        {
            return GetFormularies().Where(formulary => formulary.Assignment == FormularyAssignment.Machine).ToList();
        }

        public ICollection<IFormulary> GetMaterialFormularies()
        {
            return GetFormularies().Where(formulary => formulary.Assignment == FormularyAssignment.Material).ToList();
        }

        public ICollection<IFormulary> GetToolGroupCombinationFormularies()
        {
            return GetFormularies().Where(formulary => formulary.Assignment == FormularyAssignment.ToolGroupPair).ToList();
        }

        public ICollection<IMachine> GetMachines()
        {
            return All<IMachine>(null);
        }

        public ICollection<IMachine> GetMachines(string machineName)
        {
            return All<IMachine>(machineName);
        }

        public ICollection<IMachineBending> GetMachineBendings()
        {
            return All<IMachineBending>(null);
        }

        public ICollection<IMaterial> GetMaterials()
        {
            return All<IMaterial>(null);
        }

        public ICollection<IMaterial> GetMaterials(string materialName)
        {
            return All<IMaterial>(materialName);
        }

        public IOptions GetOptions()
        {
            // First throws InvalidOperationException when no Options object is present, for
            // example after it was removed; every database CreateEmptyDatabase builds holds one.
            return entities.OfType<IOptions>().First();
        }

        /// <summary>
        /// The sheets allowed in AllowedUnitSystem; likewise GetSheets(sheetName).
        /// </summary>
        public ICollection<ISheet> GetSheets()
        {
            return GetSheets(null);
        }

        public ICollection<ISheet> GetSheets(string sheetName)
        {
            // GetSheets() passes null here, so only the unit-system filter applies then.
            return All<ISheet>(sheetName).Where(sheet => (sheet.AllowedUnitSystem & AllowedUnitSystem) != 0).ToList();
        }

        /// <summary>
        /// Sheets of the named material whose thickness lies within linearEps, whose attribute
        /// values match and which are allowed in unitSystem; null filters match any value.
        /// </summary>
        public ICollection<ISheet> GetSheets(string materialName, double? thickness, double linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem)
        {
            // A coating, foil or scratch-free filter needs its built-in definition to be present,
            // as CreateEmptyDatabase provides.
            var coatingDefinition = GetAttributeDefinition(MelradexAttributeDefinitionType.Coating);
            var foilDefinition = GetAttributeDefinition(MelradexAttributeDefinitionType.FoilType);
            var scratchFreeDefinition = GetAttributeDefinition(MelradexAttributeDefinitionType.ScratchFree);
            // Thickness compares within linearEps, e.g. 2.0 with linearEps 0.01 takes 2.005 but
            // not 2.02; attribute filters need the whole value to be equal, and the unit test
            // checks for a shared flag with unitSystem, not with AllowedUnitSystem.
            return All<ISheet>(null).Where(sheet =>
                (materialName == null || (sheet.Material != null && sheet.Material.Name == materialName))
                && (!thickness.HasValue || Math.Abs(sheet.Thickness - thickness.Value) <= linearEps)
                && (!coating.HasValue || Equals(coatingDefinition.GetValue(sheet), coating.Value))
                && (!foilType.HasValue || Equals(foilDefinition.GetValue(sheet), foilType.Value))
                && (!isScratchFree.HasValue || Equals(scratchFreeDefinition.GetValue(sheet), isScratchFree.Value))
                && (sheet.AllowedUnitSystem & unitSystem) != 0).ToList();
        }

        /// <summary>
        /// The distinct group pairs of the tool group bendings of the sheets GetSheets finds.
        /// </summary>
        public ICollection<IToolGroupPair> GetToolGroupPairs(string materialName, double? thickness, double linearEps, Coating? coating, FoilType? foilType, bool? isScratchFree, UnitSystemFlags unitSystem)
        {
            // Only bendings with both groups set count; Tuple equality drops repeated die/piston
            // pairs before each becomes a new ToolGroupPair, which is not added to the repository.
            return GetSheets(materialName, thickness, linearEps, coating, foilType, isScratchFree, unitSystem)
                .SelectMany(sheet => sheet.ToolGroupBendings)
                .Where(bending => bending.ToolDieGroup != null && bending.ToolPistonGroup != null)
                .Select(bending => Tuple.Create(bending.ToolDieGroup, bending.ToolPistonGroup)).Distinct()
                .Select(pair => (IToolGroupPair)new ToolGroupPair { ToolDieGroup = pair.Item1, ToolPistonGroup = pair.Item2 }).ToList();
        }

        public ICollection<ITool> GetTools()
        {
            return All<ITool>(null);
        }

        public ICollection<IToolDie> GetToolDies()
        {
            return All<IToolDie>(null);
        }

        public ICollection<IToolDie> GetToolDies(string toolName)
        {
            return All<IToolDie>(toolName);
        }

        public ICollection<IToolDieGroup> GetToolDieGroups()
        {
            return All<IToolDieGroup>(null);
        }

        public ICollection<IToolDieGroup> GetToolDieGroups(string groupName)
        {
            return All<IToolDieGroup>(groupName);
        }

        public ICollection<IToolPiston> GetToolPistons()
        {
            return All<IToolPiston>(null);
        }

        public ICollection<IToolPiston> GetToolPistons(string toolName)
        {
            return All<IToolPiston>(toolName);
        }

        public ICollection<IToolPistonGroup> GetToolPistonGroups()
        {
            return All<IToolPistonGroup>(null);
        }

        public ICollection<IToolPistonGroup> GetToolPistonGroups(string groupName)
        {
            return All<IToolPistonGroup>(groupName);
        }

        public ICollection<IToolGroupBending> GetToolGroupBendings()
        {
            return All<IToolGroupBending>(null);
        }

        public ICollection<IToolList> GetToolLists()
        {
            return All<IToolList>(null);
        }

        public IAttributeDefinition GetAttributeDefinition(MelradexAttributeDefinitionType melradexType)
        {
            // Returns the first definition of that type, or null when none exists.
            return entities.OfType<AttributeDefinition>().FirstOrDefault(definition => definition.MelradexType == melradexType);
        }

        public string GetNameForBitmaskValue(Coating coatingValue)
        {
            return coatingValue.ToString();
        }

        public string GetNameForBitmaskValue(FoilType foilTypeValue)
        {
            return foilTypeValue.ToString();
        }

        #endregion

        #region Unit of work

        /// <summary>
        /// Adds the object and every object reachable from it that is not yet in the repository.
        /// </summary>
        public void Add<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
            // A root already in the repository is still walked, so objects newly reachable from it
            // are added too.
            AddGraph(new[] { (SheetMetalEntity)(object)sheetMetalObject });
        }

        /// <summary>
        /// True for an object added or removed since the last save, or changed since then.
        /// </summary>
        public bool HasChanges<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
            var entity = (SheetMetalEntity)(object)sheetMetalObject;
            string fingerprint;
            // stored tells whether the object existed at the last load or save.
            var stored = storedFingerprints.TryGetValue(entity.Id, out fingerprint);
            if (!members.Contains(entity))
            {
                // An object outside the repository counts as changed only when it was stored, that
                // is, removed since then; a new object never added gives false.
                return stored;
            }

            // A member is changed when it is new since the last save or its fingerprint differs;
            // setting a value and then setting it back counts as unchanged.
            return !stored || fingerprint != entity.Fingerprint();
        }

        /// <summary>
        /// Removes the object with the objects it owns (sheets of a material, tables of a bending
        /// and so on) and clears every reference to them.
        /// </summary>
        public void Remove<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
            var removed = new HashSet<SheetMetalEntity>();
            var pending = new Stack<SheetMetalEntity>();
            // Depth-first walk over Dependents; the removed set stops repeats and cycles, so a
            // shared dependent is removed once.
            pending.Push((SheetMetalEntity)(object)sheetMetalObject);
            while (pending.Count > 0)
            {
                var entity = pending.Pop();
                if (removed.Add(entity))
                {
                    entity.Dependents().ToList().ForEach(pending.Push);
                }
            }

            // References run both ways except from tool lists to tools and from sheets to
            // attribute definitions, so only the neighbours and those holders need unlinking.
            var holders = new HashSet<SheetMetalEntity>(removed.SelectMany(entity => entity.References()));
            // A removed attribute definition may be referenced by any sheet, so then every sheet
            // is a holder.
            var removesDefinition = removed.Any(item => item is AttributeDefinition);
            holders.UnionWith(entities.Where(entity => entity is ToolList || (removesDefinition && entity is Sheet)));
            // Removed objects are not unlinked; they keep their own references, including those to
            // survivors.
            holders.ExceptWith(removed);
            // The objects leave the list before the holders unlink, which clears fields,
            // collection entries and dictionary keys pointing at removed objects; holders outside
            // the repository are unlinked as well.
            SetEntities(entities.Where(entity => !removed.Contains(entity)).ToList());
            foreach (var entity in holders)
            {
                entity.Unlink(removed);
            }
        }

        /// <summary>
        /// Reads the database file again; the objects keep their identity, unsaved changes are lost.
        /// An empty (0-byte) file is read as a missing one.
        /// </summary>
        public void RecreateInMemory()
        {
            // Without a file, or with a 0-byte one, the empty database is serialized and used as
            // the stored image; nothing is written to disk until SaveChanges.
            storedImage = File.Exists(DatabaseFileName) && new FileInfo(DatabaseFileName).Length > 0 ? File.ReadAllBytes(DatabaseFileName) : Serialize(CreateEmptyDatabase());
            // Merge keeps the live objects of matching Ids, so references handed out before a
            // reload stay valid; live objects missing from the file leave the repository.
            Merge(Deserialize(storedImage));
            // ToDictionary throws on a repeated Id.
            storedFingerprints = entities.ToDictionary(entity => entity.Id, entity => entity.Fingerprint());
        }

        public TEntity LoadEntity<TEntity>(TEntity sheetMetalObject) where TEntity : class, ISheetMetalData
        {
            var entity = (SheetMetalEntity)(object)sheetMetalObject;
            // A fresh copy is read from the image on each call, so the image itself stays
            // unchanged.
            var stored = Deserialize(storedImage);
            var source = stored.FirstOrDefault(item => item.Id == entity.Id);
            // An object never saved has no stored counterpart and is returned unchanged.
            if (source != null)
            {
                // References in the stored copy are mapped to live objects by Id; one to an object
                // not among the entities keeps the deserialized copy.
                entity.CopyStateFrom(source, ToLive(entities.ToDictionary(item => item.Id)));
            }

            return sheetMetalObject;
        }

        /// <summary>
        /// Writes the database file, including objects reachable from added ones.
        /// </summary>
        public void SaveChanges()
        {
            // ToList is needed because AddGraph appends to entities while walking the roots;
            // walking every member picks up objects linked to members since the last save.
            AddGraph(entities.ToList());
            var image = Serialize(entities);
            // CreateDirectory does nothing when the folder exists and creates the whole path
            // otherwise.
            Directory.CreateDirectory(connectionProvider.DatabaseFolderPath);
            File.WriteAllBytes(DatabaseFileName, image);
            // The image and fingerprints change only after the write returns, so a failed write
            // leaves HasChanges and LoadEntity referring to the previous save.
            storedImage = image;
            storedFingerprints = entities.ToDictionary(entity => entity.Id, entity => entity.Fingerprint());
        }

        /// <summary>
        /// Clears all data and writes the empty database.
        /// </summary>
        public void RecreateRepository()
        {
            // Live objects are dropped, not merged, so objects held elsewhere are no longer
            // members and, after the save, have no stored fingerprint; HasChanges on them gives
            // false.
            SetEntities(CreateEmptyDatabase());
            SaveChanges();
        }

        /// <summary>
        /// Commits with SaveChanges when the operation returns true; restores the state from before
        /// the operation when it returns false or throws.
        /// </summary>
        public bool DoTransaction(Func<bool> operation)
        {
            // The snapshot is taken as bytes before the operation, so later edits to the live
            // objects cannot alter it.
            var image = Serialize(entities);
            var committed = false;
            try
            {
                committed = operation();
            }
            finally
            {
                // Runs for false and for an exception, which still propagates after the restore.
                // Objects removed during the operation return as deserialized copies with their
                // old Ids, not as the original instances, and objects added during it leave.
                if (!committed)
                {
                    Merge(Deserialize(image));
                }
            }

            // SaveChanges runs outside the try, so a failing save keeps the operation's changes in
            // memory.
            if (committed)
            {
                SaveChanges();
            }

            return committed;
        }

        /// <summary>
        /// Nothing to release: the file is only touched by ReadAllBytes and WriteAllBytes, which
        /// close it themselves.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        private static List<SheetMetalEntity> CreateEmptyDatabase()
        {
            // Fresh objects on every call, each with a new Id, so two empty databases share no
            // identities.
            return new List<SheetMetalEntity>
            {
                new Options(),
                new AttributeDefinition("Coating", Coating.None, typeof(ISheet), MelradexAttributeDefinitionType.Coating),
                new AttributeDefinition("Foil type", FoilType.None, typeof(ISheet), MelradexAttributeDefinitionType.FoilType),
                new AttributeDefinition("Scratch free", false, typeof(ISheet), MelradexAttributeDefinitionType.ScratchFree),
            };
        }

        private static byte[] Serialize(List<SheetMetalEntity> graph)
        {
            byte[] image;
            string errorMessage;
            BinarySerializer.GetSerializedValue(graph, out image, out errorMessage);
            return image;
        }

        private static List<SheetMetalEntity> Deserialize(byte[] image)
        {
            return (List<SheetMetalEntity>)BinarySerializer.GetDeserializedValue(image);
        }

        private IFormulary CreateFormulary(FormularyAssignment assignment, IMaterial material, IMachine machine, IToolPistonGroup pistonGroup, IToolDieGroup dieGroup)
        {
            // The formulary is given AllowedUnitSystem both in its constructor and in Assign.
            var formulary = new Formulary(AllowedUnitSystem);
            formulary.Assign(assignment, material, machine, pistonGroup, dieGroup, AllowedUnitSystem);
            return formulary;
        }

        /// <summary>
        /// Objects of type T, with the given name unless name is null.
        /// </summary>
        private ICollection<T> All<T>(string name)
        {
            // The IHasName cast runs only when a name is given, so named queries need types that
            // implement it; names compare by ordinal, case-sensitive equality.
            return entities.OfType<T>().Where(entity => name == null || ((IHasName)entity).Name == name).ToList();
        }

        private void AddGraph(IEnumerable<SheetMetalEntity> roots)
        {
            var pending = new Stack<SheetMetalEntity>();
            foreach (var root in roots)
            {
                // An object listed twice among the roots joins entities once.
                if (members.Add(root))
                {
                    entities.Add(root);
                }

                // Every root is pushed, member or not, so its references are followed.
                pending.Push(root);
            }

            while (pending.Count > 0)
            {
                // Only references newly added to members are pushed, so each object beyond the
                // roots is walked once and cycles end.
                foreach (var item in pending.Pop().References().Where(members.Add).ToList())
                {
                    entities.Add(item);
                    pending.Push(item);
                }
            }
        }

        private void SetEntities(List<SheetMetalEntity> content)
        {
            // Both collections are replaced together here; members must hold exactly the objects
            // of entities for HasChanges and AddGraph to be right.
            entities = content;
            members = new HashSet<SheetMetalEntity>(content);
        }

        /// <summary>
        /// Makes the live objects take the state of the stored ones; stored objects without a live
        /// counterpart join, live objects without a stored one leave.
        /// </summary>
        private void Merge(List<SheetMetalEntity> stored)
        {
            // Throws on a repeated live Id.
            var live = entities.ToDictionary(entity => entity.Id);
            var map = new Dictionary<Guid, SheetMetalEntity>();
            foreach (var entity in stored)
            {
                SheetMetalEntity match;
                // A stored object whose Id has no live counterpart becomes live itself.
                map[entity.Id] = live.TryGetValue(entity.Id, out match) ? match : entity;
            }

            // The map is complete before any CopyStateFrom, so a reference to an object later in
            // the list already resolves to its live instance.
            var toLive = ToLive(map);
            foreach (var entity in stored)
            {
                // A stored object that is its own target copies onto itself, only swapping its
                // references for live ones; this works because collection items are read into a
                // new list before the target list is cleared.
                map[entity.Id].CopyStateFrom(entity, toLive);
            }

            // The stored order becomes the order of entities.
            SetEntities(stored.Select(entity => map[entity.Id]).ToList());
        }

        /// <summary>
        /// Maps an entity to the live object of the same identity in map; other values stay.
        /// </summary>
        private static Func<object, object> ToLive(Dictionary<Guid, SheetMetalEntity> map)
        {
            return value =>
            {
                SheetMetalEntity match;
                var item = value as SheetMetalEntity;
                // Non-entity values and entities of unknown Id are returned as they are.
                return item != null && map.TryGetValue(item.Id, out match) ? match : value;
            };
        }
    }
}
