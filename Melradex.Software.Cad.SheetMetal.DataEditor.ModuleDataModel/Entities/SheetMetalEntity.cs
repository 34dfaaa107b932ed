using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// Base of all entities. Each entity has an identity that survives saving and reloading; the
    /// repository matches stored and live objects through it. Setting a parent reference moves the
    /// object into the parent's collection, as the inverse navigation of a database model would.
    /// </summary>
    [Serializable]
    public abstract class SheetMetalEntity : ISheetMetalData, INotifyPropertyChanged
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> FieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        private Guid id = Guid.NewGuid();

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the identity of this object within its database.
        /// </summary>
        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// The objects that are removed together with this one.
        /// </summary>
        internal virtual IEnumerable<SheetMetalEntity> Dependents()
        {
            return Enumerable.Empty<SheetMetalEntity>();
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets a parent reference and moves this object from the old parent's collection into the
        /// new one's.
        /// </summary>
        protected void SetParent<TParent>(ref TParent field, TParent value, Func<TParent, IList> children, [CallerMemberName] string propertyName = null)
            where TParent : class
        {
            if (ReferenceEquals(field, value))
            {
                return;
            }

            if (field != null)
            {
                children(field).Remove(this);
            }

            field = value;
            if (value != null && !children(value).Contains(this))
            {
                children(value).Add(this);
            }

            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Copies this object under a new identity; collections start empty, references are kept.
        /// </summary>
        protected T CopyEntity<T>() where T : SheetMetalEntity
        {
            var copy = (T)MemberwiseClone();
            copy.id = Guid.NewGuid();
            copy.PropertyChanged = null;
            foreach (var field in Fields(GetType()))
            {
                var value = field.GetValue(copy);
                if (IsCollection(value))
                {
                    field.SetValue(copy, Activator.CreateInstance(value.GetType()));
                }
                else if (value is IDictionary)
                {
                    field.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
                }
            }

            return copy;
        }

        #region Graph operations used by the repository

        /// <summary>
        /// All entities this object refers to.
        /// </summary>
        internal IEnumerable<SheetMetalEntity> References()
        {
            foreach (var field in Fields(GetType()))
            {
                var value = field.GetValue(this);
                var items = IsCollection(value) ? (IEnumerable)value : value is IDictionary ? ((IDictionary)value).Keys : new[] { value };
                foreach (var item in items.OfType<SheetMetalEntity>())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Takes over the state of source (the same object, read from a store); map gives the live
        /// object for a stored one.
        /// </summary>
        internal void CopyStateFrom(SheetMetalEntity source, Func<object, object> map)
        {
            foreach (var field in Fields(GetType()))
            {
                var value = field.GetValue(source);
                if (IsCollection(value))
                {
                    var items = ((IList)value).Cast<object>().Select(map).ToList();
                    var target = (IList)field.GetValue(this);
                    target.Clear();
                    items.ForEach(item => target.Add(item));
                }
                else if (value is IDictionary)
                {
                    var dictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in (IDictionary)value)
                    {
                        dictionary[map(entry.Key)] = entry.Value;
                    }

                    field.SetValue(this, dictionary);
                }
                else
                {
                    field.SetValue(this, map(value));
                }
            }

            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Drops every reference to one of the removed objects.
        /// </summary>
        internal void Unlink(ICollection<SheetMetalEntity> removed)
        {
            foreach (var field in Fields(GetType()))
            {
                var value = field.GetValue(this);
                if (IsCollection(value))
                {
                    var list = (IList)value;
                    foreach (var item in list.OfType<SheetMetalEntity>().Where(removed.Contains).ToList())
                    {
                        list.Remove(item);
                    }
                }
                else if (value is IDictionary)
                {
                    var dictionary = (IDictionary)value;
                    foreach (var key in dictionary.Keys.OfType<SheetMetalEntity>().Where(removed.Contains).ToList())
                    {
                        dictionary.Remove(key);
                    }
                }
                else if (value is SheetMetalEntity && removed.Contains((SheetMetalEntity)value))
                {
                    field.SetValue(this, null);
                }
            }
        }

        /// <summary>
        /// The stored state as text, references by identity; equal text means unchanged data.
        /// </summary>
        internal string Fingerprint()
        {
            var text = new StringBuilder();
            foreach (var field in Fields(GetType()))
            {
                var value = field.GetValue(this);
                var dictionary = value as IDictionary;
                var items = dictionary != null
                    ? dictionary.Keys.Cast<object>().SelectMany(key => new[] { key, dictionary[key] })
                    : value is IEnumerable && !(value is string) ? ((IEnumerable)value).Cast<object>() : new[] { value };
                foreach (var item in items)
                {
                    var entity = item as SheetMetalEntity;
                    text.Append(entity != null ? entity.id.ToString()
                        : item is double ? ((double)item).ToString("R", CultureInfo.InvariantCulture)
                        : System.Convert.ToString(item, CultureInfo.InvariantCulture)).Append(';');
                }

                text.Append('|');
            }

            return text.ToString();
        }

        private static bool IsCollection(object value)
        {
            return value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(ObservableCollection<>);
        }

        private static FieldInfo[] Fields(Type type)
        {
            return FieldCache.GetOrAdd(type, t =>
            {
                var fields = new List<FieldInfo>();
                for (; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(field => !field.IsNotSerialized));
                }

                return fields.ToArray();
            });
        }

        #endregion
    }
}
