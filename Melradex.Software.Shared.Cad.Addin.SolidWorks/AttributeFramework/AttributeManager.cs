using System;
using System.Collections.Generic;
using System.Linq;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework
{
    /// <summary>
    /// Holds the attribute definitions of an add-in and defines them in SolidWorks on connect.
    /// </summary>
    public class AttributeManager
    {
        private readonly List<AttributeDefinition> _definitions = new List<AttributeDefinition>();

        internal AttributeManager(SolidWorksAddin addin)
        {
            Addin = addin;
        }

        public SolidWorksAddin Addin { get; private set; }

        /// <summary>The definition of exactly this type, or null.</summary>
        public AttributeDefinition GetDefinition(Type definitionType)
        {
            return _definitions.FirstOrDefault(d => d.GetType() == definitionType);
        }

        internal void Register(AttributeDefinition definition)
        {
            _definitions.Add(definition);
        }

        internal void DefineAttributes()
        {
            foreach (AttributeDefinition definition in _definitions)
            {
                definition.Define();
            }
        }
    }
}
