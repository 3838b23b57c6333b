/*
 * Enumerations of integer codes for features, annotations, tables, views, lighting and document
 * open and save options. They hold no state and call nothing; each only names integer values.
 * OpenDocOptions, SaveAsOptions, PatternType and Types use distinct powers of two, so several
 * values OR into one integer. The other enums use ordinary sequential values, which overlap
 * bitwise.
 */
namespace SW_API
{
    /// <summary>
    /// Codes fall into blocks: 10 to 19 for fillets, 30 to 37 for extrusions, 38 to 48 for mates,
    /// then 49 and 50. Because 2 to 9 and 20 to 29 have no name, casting such an integer gives a
    /// value Enum.IsDefined rejects.
    /// </summary>
    public enum FeatureError
    {
        None = 0,
        Unknown = 1,
        FilletNoLoop = 10,
        FilletNoFace = 11,
        FilletInvalidRadius = 12,
        FilletNoEdge = 13,
        FilletModelGeometry = 14,
        FilletRadiusTooSmall = 15,
        FilletCannotExtend = 16,
        FilletRadiusEliminateElement = 17,
        FilletRadiusTooBig = 18,
        FilletRadiusTooBig2 = 19,
        ExtrusionDisjoint = 30,
        ExtrusionNoEndFound = 31,
        ExtrusionBadGeometricConditions = 32,
        ExtrusionCutContourOpenAndClosed = 33,
        ExtrusionCutContourInvalid = 34,
        ExtrusionOpenCutContourInvalid = 35,
        ExtrusionBossContourOpenAndClosed = 36,
        ExtrusionBossContourInvalid = 37,
        MateInvalidEdge = 38,
        MateInvalidFace = 39,
        MateFailedCreatingSurface = 40,
        MateInvalidEntity = 41,
        MateUnknownTangent = 42,
        MateDanglingGeometry = 43,
        MateEntityNotLinear = 44,
        MateEntityFailed = 45,
        MateOverdefined = 46,
        MateIlldefined = 47,
        MateBroken = 48,
        FeatureDeprecated = 49,
        FeatureObsolete = 50
    }

    public enum InsertTableColumnWidthStyle
    {
        DefaultWidth = 0,
        SingleLineTight = 1,
        MultilineTight = 2
    }

    public enum LeaderSide
    {
        LS_SMART = 0,
        LS_LEFT = 1,
        LS_RIGHT = 2
    }

    public enum LeaderStyle
    {
        NO_LEADER = 0,
        STRAIGHT = 1,
        BENT = 2,
        UNDERLINED = 3,
        SPLINE = 4
    }

    public enum LightType
    {
        LT_EYE = 0,
        LT_AMBIENT = 1,
        LT_SPOT = 2,
        LT_POINT = 3,
        LT_DISTANT = 4,
        LT_NONE = 5,
        LT_SUN = 6
    }

    /// <summary>
    /// Sequential values collide when OR-ed: HIDDEN | PHANTOM is 3, the same as CHAIN.
    /// </summary>
    public enum LineStyles
    {
        CONTINUOUS = 0,
        HIDDEN = 1,
        PHANTOM = 2,
        CHAIN = 3,
        CENTER = 4,
        STITCH = 5,
        CHAINTHICK = 6,
        DEFAULT = 7
    }

    /// <summary>
    /// NONE is -1 and 0 is THIN, so default(LineWeights) is THIN rather than NONE.
    /// </summary>
    public enum LineWeights
    {
        NONE = -1,
        THIN = 0,
        NORMAL = 1,
        THICK = 2,
        THICK2 = 3,
        THICK3 = 4,
        THICK4 = 5,
        THICK5 = 6,
        THICK6 = 7,
        NUMBER = 8,
        LAYER = 9,
        CUSTOM = 10
    }

    public enum MaskType
    {
        NoMask = 0,
        ImageMaskFile = 1,
        SelectiveColor = 2
    }

    /// <summary>
    /// Only 0 means nothing needs rebuilding; the two nonzero values tell whether the feature
    /// needing it is frozen.
    /// </summary>
    public enum ModelRebuildStatus
    {
        FullyRebuilt = 0,
        NonFrozenFeatureNeedsRebuild = 1,
        FrozenFeatureNeedsRebuild = 2
    }

    public enum NoteOriginPositino
    {
        TOP_LEFT = 0,
        TOP_RIGHT = 1,
        BOTTOM_LEFT = 2,
        BOTTOM_RIGHT = 3,
        CENTER_LEFT = 4,
        CENTER_RIGHT = 5,
        CENTER_CENTER = 6
    }

    /// <summary>
    /// Silent | ReadOnly is 3, which has no name but carries both options.
    /// </summary>
    public enum OpenDocOptions
    {
        Silent = 1,
        ReadOnly = 2,
        ViewOnly = 4
    }

    public enum Options
    {
        swImportModelItemsFromEntireModel = 0,
        swImportModelItemsFromSelectedFeature = 1,
        swImportModelItemsFromSelectedComponent = 2,
        swImportModelItemsFromAssemblyOnly = 3
    }

    public enum OverrideType
    {
        Dimension = 1,
        Spacing = 2
    }

    public enum PatternType
    {
        Linear = 2,
        Circular = 4,
        Variable = 256
    }

    /// <summary>
    /// Each option is its own bit; for example Silent | Copy | SaveReferenced is 1 + 2 + 4 = 7, and
    /// without a Flags attribute ToString prints such a combination as the number.
    /// </summary>
    public enum SaveAsOptions
    {
        SaveAsOptions_Silent = 1,
        SaveAsOptions_Copy = 2,
        SaveAsOptions_SaveReferenced = 4,
        SaveAsOptions_AvoidRebuildOnSave = 8,
        SaveAsOptions_UpdateInactiveViews = 16,
        SaveAsOptions_OverrideSaveEmodel = 32,
        SaveAsOptions_SaveEmodelData = 64,
        SaveAsOptions_DetachedDrawing = 128,
        SaveAsOptions_IgnoreBiography = 256
    }

    /// <summary>
    /// The corners have the same numbers, 1 to 4, as in TableAnchor, so casting between the two
    /// keeps the corner. Unchanged (0) and Custom (5) have no TableAnchor match.
    /// </summary>
    public enum SheetAnchorPoint
    {
        Unchanged = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomRight = 4,
        Custom = 5
    }

    /// <summary>
    /// Named views start at 1 and Default is -1, so default(StandardViews), which is 0, has no
    /// name.
    /// </summary>
    public enum StandardViews
    {
        Default = -1,
        Front = 1,
        Back = 2,
        Left = 3,
        Right = 4,
        Top = 5,
        Bottom = 6,
        Isometric = 7,
        Trimetric = 8,
        Dimetric = 9
    }

    /// <summary>
    /// Success is ChangeOk (2), not 0, so a zero-initialised result reads as BadComponent.
    /// </summary>
    public enum SuppressionError
    {
        BadComponent = 0,
        BadState = 1,
        ChangeOk = 2,
        ChangeFailed = 3
    }

    public enum TableAnchor
    {
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomRight = 4
    }

    public enum TableAnnotationType
    {
        General = 0,
        HoleChart = 1,
        BillOfMaterials = 2,
        RevisionBlock = 3,
        WeldmentCutList = 4,
        TitleBlock = 5,
        WeldTable = 6,
        BendTable = 7,
        PunchTable = 8
    }

    public enum TableHeaderPosition
    {
        None = 0,
        Top = 1,
        Bottom = 2
    }

    public enum TableItemInsertPosition
    {
        First = 1,
        Before = 2,
        After = 3,
        Last = 4,
        Relative = 5
    }

    public enum TableRowColSizeChangeBehavior
    {
        TableSizeCanChange = 0,
        AbsorbedByNext = 1,
        AbsorbedByPrevious = 2
    }

    /// <summary>
    /// 8 and 32768 are single bits, so the two together are 32776.
    /// </summary>
    public enum Types
    {
        swInsertDimensions = 8,
        swInsertDimensionsMarkedForDrawing = 32768
    }

    /// <summary>
    /// UNKNOWN is -1, so default(ViewDisplayMode) is WIREFRAME; the member DEFAULT is 8 and is
    /// unrelated to the C# default value.
    /// </summary>
    public enum ViewDisplayMode
    {
        UNKNOWN = -1,
        WIREFRAME = 0,
        HIDDEN_GREYED = 1,
        HIDDEN = 2,
        SHADED = 3,
        FACETED_WIREFRAME = 4,
        FACETED_HIDDEN_GREYED = 5,
        FACETED_HIDDEN = 6,
        SHADED_EDGES = 7,
        DEFAULT = 8
    }
}
