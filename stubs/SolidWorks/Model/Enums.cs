// Stand-in for SolidWorks (a CAD system that can't run here): constants of features, sketches, bodies and selection.
namespace SolidWorks.Interop.swconst
{
    /// <summary>
    /// Each enum here holds only a few of the SolidWorks members, so other values have no name in
    /// this stub.
    /// </summary>
    public enum swBodyType_e { swAllBodies = -1, swSolidBody = 0 }
    public enum swBoundingBoxOptions_e { swBoundingBoxIncludeRefPlanes = 1, swBoundingBoxIncludeSketches = 2 }
    public enum swConstraintType_e { swConstraintType_COINCIDENT = 1 }
    public enum swDeleteSelectionOptions_e { swDelete_Absorbed = 1, swDelete_Children = 2 }
    public enum swEndConditions_e { swEndCondBlind = 0 }
    public enum swFeatureEditStatus_e { swFeature_NotUnderEditing = 0, swFeature_UnderEditing = 1, swFeature_NonEditable = 2 }
    public enum swFeatureSuppressionAction_e { swSuppressFeature = 0, swUnSuppressFeature = 1 }
    public enum swRefPlaneReferenceConstraints_e { swRefPlaneReferenceConstraint_Coincident = 4 }
    public enum swSelectType_e { swSelNOTHING = 0, swSelFACES = 2, swSelDATUMPLANES = 4, swSelBODYFEATURES = 22, swSelSOLIDBODIES = 76 }
    public enum swSketchSegments_e { swSketchLINE = 0, swSketchARC = 1 }
    public enum swThinWallType_e { swThinWallMidPlane = 2 }
    public enum swSketchCheckFeatureStatus_e { swSketchCheckFeature_OK = 0, swSketchCheckFeature_EmptySketch = 1, swSketchCheckFeature_OpenContours = 2 }
    public enum swSketchCheckFeatureProfileUsage_e { swSketchCheckFeature_BASEEXTRUDE = 1, swSketchCheckFeature_CUTEXTRUDE = 2, swSketchCheckFeature_CUTEXTRUDETHIN = 3 }
    public enum swExportToDWG_e { swExportToDWG_ExportSheetMetal = 1 }
    public enum swVisibilityState_e { swVisibilityStateHide = 1, swVisibilityStateShown = 2 }
}
