using System;
using System.Collections.Generic;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// Component: a set of documents, the first being the root, with parameters driving their dimensions.
    /// </summary>
    public class Component
    {
        /// <summary>
        /// Creates the component from its documents (root first) and parameters.
        /// </summary>
        public Component(List<ComponentDoc> components, List<ComponentParameter> parameters)
        {
            Components = components;
            Parameters = parameters;
        }

        /// <summary>
        /// Identifier of the component: the identifier of its root document.
        /// </summary>
        public string Guid
        {
            get { return RootComponent.Guid; }
        }

        /// <summary>
        /// Name of the component.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name shown in the catalogue.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Description shown in the catalogue.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Units the component is built in.
        /// </summary>
        public BaseUnits Units { get; set; }

        /// <summary>
        /// True when the length unit is metric (the documents get MMGS), false for other units (IPS).
        /// </summary>
        public bool IsSiUnits
        {
            get { return new PhysicalUnit(Units.LengthUnit).Type.Name == "Meter"; }
        }

        /// <summary>
        /// Icon picture.
        /// </summary>
        public Uri IconUri { get; set; }

        /// <summary>
        /// Detail picture.
        /// </summary>
        public Uri DetailPictureUri { get; set; }

        /// <summary>
        /// Documents of the component, the root first.
        /// </summary>
        public List<ComponentDoc> Components { get; private set; }

        /// <summary>
        /// Root document.
        /// </summary>
        public ComponentDoc RootComponent
        {
            get { return Components[0]; }
        }

        /// <summary>
        /// Parameters of the component.
        /// </summary>
        public List<ComponentParameter> Parameters { get; private set; }
    }
}
