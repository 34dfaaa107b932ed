using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework
{
    /// <summary>
    /// An attribute stored in a document, shown as a feature.
    /// </summary>
    public class AttributeInstance
    {
        private readonly Attribute _attribute;

        protected AttributeInstance(Attribute attribute, ModelDoc2 modelDocument, Feature feature, AttributeDefinition definition)
        {
            _attribute = attribute;
            ModelDocument = modelDocument;
            Feature = feature;
            Definition = definition;
        }

        public ModelDoc2 ModelDocument { get; private set; }

        /// <summary>The feature of the attribute.</summary>
        public Feature Feature { get; private set; }

        public AttributeDefinition Definition { get; private set; }

        /// <summary>True if the feature is hidden in the feature tree.</summary>
        public bool IsHidden
        {
            get { return Feature.GetUIState((int)swUIStates_e.swIsHiddenInFeatureMgr); }
            set { Feature.SetUIState((int)swUIStates_e.swIsHiddenInFeatureMgr, value); }
        }

        /// <summary>Removes the attribute from the document.</summary>
        public void Delete()
        {
            _attribute.Delete(false);
        }

        /// <summary>The value of a parameter as text (numbers too); "" for a missing parameter.</summary>
        protected string GetStringParameter(string name)
        {
            Parameter parameter = (Parameter)_attribute.GetParameter(name);
            return parameter == null ? "" : parameter.GetStringValue();
        }

        /// <summary>Sets a text parameter in all configurations.</summary>
        protected void SetParameter(string name, string value)
        {
            ((Parameter)_attribute.GetParameter(name)).SetStringValue2(value, (int)swInConfigurationOpts_e.swAllConfiguration, "");
        }
    }
}
