// Stands in for SolidWorks: the constants (SolidWorks.Interop.swconst) used by the add-ins.
// The numbers are the stand-in's own; code passes them only to this stand-in.
using System;

namespace SolidWorks.Interop.swconst
{
    public enum swDocumentTypes_e { swDocNONE, swDocPART, swDocASSEMBLY, swDocDRAWING, swDocSDM }

    [Flags]
    public enum swDocTemplateTypes_e { swDocTemplateTypeNONE = 0, swDocTemplateTypePART = 1, swDocTemplateTypeASSEMBLY = 2, swDocTemplateTypeDRAWING = 4, swDocTemplateTypeINCONTEXT = 8 }

    public enum swMenuIdentifiers_e { swMenuIdentifierFile, swMenuIdentifierTools }

    /// <summary>
    /// Only four selection types exist here, numbered 0 to 3, whereas in SolidWorks swSelCOMPONENTS
    /// is 20, swSelBODYFEATURES 22 and swSelDIMENSIONS 14.
    /// </summary>
    public enum swSelectType_e { swSelNOTHING, swSelCOMPONENTS, swSelBODYFEATURES, swSelDIMENSIONS }

    public enum swToolbarDockStatePosition_e { swComCommandBar_Float, swComCommandBar_Docked }

    public enum swCommandTabButtonTextDisplay_e { swCommandTabButton_NoText, swCommandTabButton_TextBelow, swCommandTabButton_TextHorizontal }

    [Flags]
    public enum swCommandItemType_e { swMenuItem = 1, swToolbarItem = 2 }

    public enum swComponentSuppressionState_e { swComponentSuppressed, swComponentLightweight, swComponentFullyResolved, swComponentResolved, swComponentFullyLightweight, swComponentFullyLoaded }

    public enum swUserUnitsType_e { swLengthUnit, swAngleUnit }

    /// <summary>
    /// SolidWorks defines far more preferences than these nine, so DocumentFile can read and write
    /// any other preference only as a plain number.
    /// </summary>
    public enum swUserPreferenceIntegerValue_e { swUnitSystem, swUnitsLinear, swUnitsLinearDecimalDisplay, swUnitsLinearDecimalPlaces, swUnitsAngular, swUnitsMassPropLength, swUnitsMassPropDecimalPlaces, swUnitsMassPropMass, swUnitsMassPropVolume }

    public enum swUserPreferenceToggle_e { swUnloadedSubAssemblyDisplay }

    public enum swUnitSystem_e { swUnitSystem_MMGS, swUnitSystem_CGS, swUnitSystem_MKS, swUnitSystem_IPS, swUnitSystem_Custom }

    public enum swLengthUnit_e { swMM, swCM, swMETER, swINCHES, swFEET }

    public enum swAngleUnit_e { swDEGREES, swRADIANS }

    public enum swFractionDisplay_e { swDECIMAL, swFRACTION }

    public enum swDimensionParamType_e { swDimensionParamTypeUnknown, swDimensionParamTypeDoubleLinear, swDimensionParamTypeDoubleAngular, swDimensionParamTypeInteger }

    public enum swDimensionDrivenState_e { swDimensionDrivenUnknown, swDimensionDriven, swDimensionDriving }

    public enum swInConfigurationOpts_e { swThisConfiguration = 1, swAllConfiguration = 2, swSpecifyConfiguration = 3 }

    [Flags]
    public enum swOpenDocOptions_e { swOpenDocOptions_Silent = 1, swOpenDocOptions_LoadModel = 2 }

    public enum swFileLoadError_e { swGenericError = 1, swFileNotFoundError = 2, swInvalidFileTypeError = 4 }

    public enum swRebuildOptions_e { swRebuildAll = 1 }

    [Flags]
    public enum swSaveAsOptions_e { swSaveAsOptions_Silent = 1, swSaveAsOptions_SaveReferenced = 2 }

    public enum swFileSaveError_e { swGenericSaveError = 1 }

    public enum swActivateDocError_e { swGenericActivationError = 1 }

    public enum swParamType_e { swParamTypeDouble, swParamTypeInteger, swParamTypeString }

    public enum swUIStates_e { swIsHiddenInFeatureMgr }

    public enum swMessageBoxIcon_e { swMbInformation, swMbWarning, swMbStop, swMbQuestion }

    public enum swMessageBoxBtn_e { swMbOk }

    public enum swMessageBoxResult_e { swMbHitOk = 1 }
}
