// Stand-in for SolidWorks (a CAD system that can't run here): constants of drawings, annotations and appearances.
namespace SolidWorks.Interop.swconst
{
    /// <summary>
    /// Only the members listed here exist, while the SolidWorks enums define more, for example
    /// further alignment types and standard views.
    /// </summary>
    public enum swAlignDimensionType_e { swAlignDimensionType_AutoArrange = 0 }
    public enum swDesignTableUpdateOptions_e { swUpdateDesignTableAll = 1 }
    public enum swDimensionTextParts_e { swDimensionTextAll = 0 }
    public enum swDisplayStateOpts_e { swThisDisplayState = 1, swAllDisplayState = 2, swSpecifyDisplayState = 3 }
    public enum swDwgPaperSizes_e { swDwgPaperA4size = 6 }
    public enum swDrawingViewTypes_e { swDrawingSheet = 1, swDrawingNamedView = 7, swDrawingProjectedView = 4 }
    public enum swSetValueInConfiguration_e { swSetValue_InThisConfiguration = 1, swSetValue_InAllConfigurations = 2, swSetValue_InSpecificConfigurations = 3 }
    public enum swStandardViews_e { swFrontView = 1, swBackView = 2, swLeftView = 3, swRightView = 4, swTopView = 5, swBottomView = 6, swIsometricView = 7 }
    public enum swTableAnnotationType_e { swTableAnnotation_General = 0 }
    public enum swTableItemInsertPosition_e { swTableItemInsertPosition_First = 1, swTableItemInsertPosition_Before = 2, swTableItemInsertPosition_After = 3 }
}
