using System.Collections.Generic;
using System.Linq;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework
{
    /// <summary>
    /// Definition of an attribute stored in documents: its name and parameters, and the factory of
    /// its instances. The constructor registers it with the attribute manager.
    /// </summary>
    public abstract class AttributeDefinition
    {
        #region Private Fields

        private readonly List<AttributeParameter> _parameters = new List<AttributeParameter>();
        private AttributeDef _attributeDef;

        #endregion

        #region Constructor

        protected AttributeDefinition(string name, AttributeManager manager)
        {
            Name = name;
            Manager = manager;
            Visibility = AttributeVisibility.Public;
            InstanceName = name;
            manager.Register(this);
        }

        #endregion

        #region Public Properties

        /// <summary>Name of the attribute definition in SolidWorks.</summary>
        public string Name { get; private set; }

        public AttributeManager Manager { get; private set; }

        public AttributeVisibility Visibility { get; protected set; }

        /// <summary>Name of new instances; a number is added when the document has one of that name.</summary>
        public string InstanceName { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>Adds the parameters with <see cref="AddParameter"/>.</summary>
        public abstract void DefineParameters();

        /// <summary>Wraps a SolidWorks attribute of this definition.</summary>
        public abstract AttributeInstance CreateInstance(Attribute attribute, ModelDoc2 modelDocument, Feature feature);

        /// <summary>Creates a new instance on the document.</summary>
        public AttributeInstance AttachToDocument(ModelDoc2 modelDocument)
        {
            HashSet<string> names = new HashSet<string>(Documents.Features(modelDocument).Select(f => f.Name));
            string name = InstanceName;
            for (int number = 2; names.Contains(name); number++)
            {
                name = InstanceName + number;
            }
            Attribute attribute = _attributeDef.CreateInstance5(modelDocument, null, name, Visibility == AttributeVisibility.Private ? 1 : 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            if (attribute == null)
            {
                throw new System.InvalidOperationException("The attribute " + name + " cannot be created in " + modelDocument.GetTitle() + ".");
            }
            return CreateInstance(attribute, modelDocument, attribute.GetFeature());
        }

        /// <summary>The first instance on the document, or null.</summary>
        public AttributeInstance FindFirstDocumentInstance(ModelDoc2 modelDocument)
        {
            return FindAllDocumentInstances(modelDocument).FirstOrDefault();
        }

        /// <summary>The instances on the document, in feature tree order.</summary>
        public List<AttributeInstance> FindAllDocumentInstances(ModelDoc2 modelDocument)
        {
            List<AttributeInstance> instances = new List<AttributeInstance>();
            foreach (Feature feature in Documents.Features(modelDocument))
            {
                Attribute attribute = feature.GetSpecificFeature2() as Attribute;
                if (attribute != null && attribute.GetDefinition().GetName() == Name)
                {
                    instances.Add(CreateInstance(attribute, modelDocument, feature));
                }
            }
            return instances;
        }

        #endregion

        #region Protected and Internal Methods

        protected void AddParameter(AttributeParameter parameter)
        {
            _parameters.Add(parameter);
        }

        /// <summary>Defines and registers the attribute in SolidWorks.</summary>
        internal void Define()
        {
            DefineParameters();
            _attributeDef = Manager.Addin.SolidWorks.DefineAttribute(Name);
            foreach (AttributeParameter parameter in _parameters)
            {
                _attributeDef.AddParameter(parameter.Name, (int)parameter.Type, parameter.DefaultValue, 0);
            }
            _attributeDef.Register();
        }

        #endregion
    }
}
