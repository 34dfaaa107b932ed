/*
 * Gives typed access to one identification attribute found on a document or feature. Each property
 * gets or sets a named parameter through the base AttributeInstance, using the parameter names
 * from ComponentIdentificationAttributeDefinition. That definition also creates these instances in
 * its CreateInstance method.
 */
using SolidWorks.Interop.sldworks;
using Melradex.Software.Shared.Cad.Addin.SolidWorks.AttributeFramework;

namespace Melradex.Software.Cad.ComponentManager.SolidWorks
{
    class ComponentIdentificationAttributeInstance : AttributeInstance
    {
        #region Properties

        /// <summary>
        /// Read-only here and fetched with GetStringParameter, although the definition registers
        /// Version as an integer parameter defaulting to CurrentVersion.
        /// </summary>
        internal string Version
        {
            get
            {
                return GetStringParameter(ComponentIdentificationAttributeDefinition.VersionParameter);
            }
        }

        internal string ComponentGuid
        {
            get
            {
                return GetStringParameter(ComponentIdentificationAttributeDefinition.ComponentGuidParameter);
            }
            set
            {
                SetParameter(ComponentIdentificationAttributeDefinition.ComponentGuidParameter, value);
            }
        }

        internal string ComponentName
        {
            get
            {
                return GetStringParameter(ComponentIdentificationAttributeDefinition.ComponentNameParameter);
            }
            set
            {
                SetParameter(ComponentIdentificationAttributeDefinition.ComponentNameParameter, value);
            }
        }

        internal string ItemGuid
        {
            get
            {
                return GetStringParameter(ComponentIdentificationAttributeDefinition.ItemGuidParameter);
            }
            set
            {
                SetParameter(ComponentIdentificationAttributeDefinition.ItemGuidParameter, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only forwards its arguments to the base class; requiring the concrete definition type
        /// ties each instance to this attribute's parameter set.
        /// </summary>
        internal ComponentIdentificationAttributeInstance(Attribute attribute, ModelDoc2 modelDocument, Feature feature, ComponentIdentificationAttributeDefinition definition)
            : base(attribute, modelDocument, feature, definition)
        {
        }

        #endregion
    }
}
