// Stand-in for SolidWorks (a CAD system that can't run here): constants of the core host.
namespace SolidWorks.Interop.swconst
{
    /// <summary>
    /// Each enum holds only the few members used here, and swFileSaveWarning_e has none at all,
    /// unlike the SolidWorks interop enums, which have many more; a number cast to one of these may
    /// have no name.
    /// </summary>
    public enum swDocumentTypes_e { swDocNONE = 0, swDocPART = 1, swDocASSEMBLY = 2, swDocDRAWING = 3 }
    public enum swDocTemplateTypes_e { swDocTemplateTypeASSEMBLY = 2 }
    public enum swCommandItemType_e { swMenuItem = 1 }
    public enum swCommandTabButtonTextDisplayStyle_e { swCommandTabButton_TextHorizontal = 1 }
    public enum swCustomInfoType_e { swCustomInfoUnknown = 0, swCustomInfoText = 30, swCustomInfoDate = 64, swCustomInfoNumber = 3, swCustomInfoDouble = 5, swCustomInfoYesOrNo = 11 }
    public enum swCustomInfoAddResult_e { swCustomInfoAddResult_AddedOrChanged = 0, swCustomInfoAddResult_MismatchAgainstExistingType = 2, swCustomInfoAddResult_MismatchAgainstExistingValue = 3 }
    public enum swCustomInfoGetResult_e { swCustomInfoGetResult_ResolvedValue = 1, swCustomInfoGetResult_NotPresent = 2 }
    public enum swCustomPropertyAddOption_e { swCustomPropertyOnlyIfNew = 0, swCustomPropertyDeleteAndAdd = 1, swCustomPropertyReplaceValue = 2 }
    public enum swFileLoadError_e { swFileNotFoundError = 2 }
    public enum swFileLoadWarning_e { swFileLoadWarning_AlreadyOpen = 128, swFileLoadWarning_ReadOnly = 2, swFileLoadWarning_NeedsRegen = 32 }
    public enum swFileSaveError_e { swGenericSaveError = 1 }
    public enum swFileSaveWarning_e { }
    public enum swInConfigurationOpts_e { swThisConfiguration = 1, swAllConfiguration = 2, swSpecifyConfiguration = 3 }
    public enum swModelRebuildStatus_e { swModelRebuildStatus_FullyRebuilt = 0, swModelRebuildStatus_NonFrozenFeatureNeedsRebuild = 1 }
    public enum swObjectEquality_e { swObjectNotSame = 0, swObjectSame = 1 }
    public enum swOpenDocOptions_e { swOpenDocOptions_Silent = 1 }
    public enum swRebuildOnActivation_e { swUserDecision = 0 }
    public enum swSaveAsOptions_e { swSaveAsOptions_Silent = 1, swSaveAsOptions_Copy = 2 }
    public enum swSaveAsVersion_e { swSaveAsCurrentVersion = 0 }
    public enum swUserUnitsType_e { swLengthUnit = 0 }
    public enum swLengthUnit_e { swMM = 0, swCM = 1, swMETER = 2, swINCHES = 3, swFEET = 4 }
    public enum swUserPreferenceToggle_e { swAnnotationDisplayHideDanglingDim = 1, swDXFDontShowMap = 2, swImageQualityApplyToAllReferencedPartDoc = 3, swInputDimValOnCreate = 4 }
    public enum swUserPreferenceDoubleValue_e { swDetailingArrowHeight = 1, swDetailingArrowLength = 2, swDetailingArrowWidth = 3 }
    public enum swFileSaveTypes_e { swFileSave = 1, swFileSaveAs = 2 }
    public enum swComponentSuppressionState_e { swComponentSuppressed = 0, swComponentFullyResolved = 2 }
    public enum swComponentVisibilityState_e { swComponentHidden = 0, swComponentVisible = 1 }
    public enum swSuppressionError_e { swSuppressionChangeOk = 0 }
}

namespace SolidWorks.Interop.swcommands
{
    public enum swCommands_e { swCommands_Toggle_Featuremanager = 2556 }
}
