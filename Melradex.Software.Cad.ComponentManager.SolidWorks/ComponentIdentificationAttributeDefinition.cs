/*
 * Describes the private document attribute that identifies a component. DefineParameters registers
 * an integer version and three string fields under the constant names declared here.
 * CreateInstance wraps each found attribute in a ComponentIdentificationAttributeInstance, which
 * reads and writes those fields by the same names.
 */
using SolidWorks.Interop.sldworks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    class ComponentIdentificationAttributeDefinition : AttributeDefinition
    {
        #region Static Fields

        internal const string VersionParameter = "Version";

        internal const string ComponentGuidParameter = "ComponentGUID";

        internal const string ComponentNameParameter = "ComponentName";

        internal const string ItemGuidParameter = "ItemGUID";

        /// <summary>
        /// Default value of the Version parameter. The instance type looks parameters up by these
        /// same constant names, so changing a name string changes the key that stored attributes
        /// are matched by.
        /// </summary>
        internal const int CurrentVersion = 1;

        #endregion

        #region Constructor

        internal ComponentIdentificationAttributeDefinition(AttributeManager manager)
            : base("ComponentManager.ComponentIdentification", manager)
        {
            Visibility = AttributeVisibility.Private;
            InstanceName = "ComponentIdentification";
        }

        #endregion

        #region Public Methods

        public override void DefineParameters()
        {
            AddParameter(new IntegerAttributeParameter(VersionParameter, CurrentVersion));
            AddParameter(new StringAttributeParameter(ComponentGuidParameter));
            AddParameter(new StringAttributeParameter(ComponentNameParameter));
            AddParameter(new StringAttributeParameter(ItemGuidParameter));
        }

        public override AttributeInstance CreateInstance(Attribute attribute, ModelDoc2 modelDocument, Feature feature)
        {
            return new ComponentIdentificationAttributeInstance(attribute, modelDocument, feature, this);
        }

        #endregion
    }
}
