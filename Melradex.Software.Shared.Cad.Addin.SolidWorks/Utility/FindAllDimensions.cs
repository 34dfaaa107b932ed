using System;
using System.Collections;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility
{
    /// <summary>
    /// Kinds of dimensions searched besides the driving dimensions of the features.
    /// </summary>
    [Flags]
    public enum DimensionSearchFilter
    {
        None = 0,
        /// <summary>The global variables (the dimensions of the equations folder).</summary>
        IncludeGlobalVariables = 1,
        /// <summary>Driven (reference) mass dimensions.</summary>
        IncludeDerivedMass = 2,
        /// <summary>Driven (reference) angle dimensions.</summary>
        IncludeDerivedAngle = 4,
        /// <summary>Driven (reference) length dimensions.</summary>
        IncludeDerivedLength = 8
    }

    /// <summary>
    /// The dimensions of a document, from the top of the feature tree.
    /// </summary>
    public class FindAllDimensions : IDisposable, IEnumerable
    {
        /// <summary>Type name of the feature holding the global variables.</summary>
        private const string GlobalVariablesFeature = "EqnFolder";

        private List<Dimension> _dimensions = new List<Dimension>();

        public FindAllDimensions(ModelDoc2 modelDocument, DimensionSearchFilter filter)
            : this(modelDocument, filter, null)
        {
        }

        /// <param name="names">The names to find; null for all.</param>
        protected FindAllDimensions(ModelDoc2 modelDocument, DimensionSearchFilter filter, ICollection<string> names)
        {
            foreach (Feature feature in Documents.Features(modelDocument))
            {
                bool globalVariables = feature.GetTypeName2() == GlobalVariablesFeature;
                if (globalVariables && (filter & DimensionSearchFilter.IncludeGlobalVariables) == 0)
                {
                    continue;
                }
                for (object display = feature.GetFirstDisplayDimension(); display != null; display = feature.GetNextDisplayDimension(display))
                {
                    Dimension dimension = ((DisplayDimension)display).GetDimension2(0);
                    if ((names == null || names.Contains(dimension.Name)) && (globalVariables || IsIncluded(dimension, filter)))
                    {
                        _dimensions.Add(dimension);
                    }
                }
            }
        }

        /// <summary>True for driving dimensions, and for driven ones of a kind the filter includes.</summary>
        private static bool IsIncluded(Dimension dimension, DimensionSearchFilter filter)
        {
            if (dimension.DrivenState != (int)swDimensionDrivenState_e.swDimensionDriven)
            {
                return true;
            }
            switch ((swDimensionParamType_e)dimension.GetType())
            {
                case swDimensionParamType_e.swDimensionParamTypeDoubleLinear:
                    return (filter & DimensionSearchFilter.IncludeDerivedLength) != 0;
                case swDimensionParamType_e.swDimensionParamTypeDoubleAngular:
                    return (filter & DimensionSearchFilter.IncludeDerivedAngle) != 0;
                default:
                    return false;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _dimensions.GetEnumerator();
        }

        public void Dispose()
        {
            _dimensions.Clear();
        }
    }

    /// <summary>
    /// The dimensions of a document with one of the given names.
    /// </summary>
    public class FindDimensionsByName : FindAllDimensions
    {
        public FindDimensionsByName(ModelDoc2 modelDocument, List<string> names, DimensionSearchFilter filter)
            : base(modelDocument, filter, names)
        {
        }
    }
}
