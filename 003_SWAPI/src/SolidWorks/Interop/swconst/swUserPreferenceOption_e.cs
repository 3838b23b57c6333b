/*
 * Numeric codes for kinds of drawing items, banded by hundreds: 100–107 for annotations, 150–154
 * for tables, 200–209 for dimensions and 300–309 mostly for views, with 0 meaning none.
 */
namespace SolidWorks.Interop.swconst
{
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// The fixed GUID keeps the enum's identity stable when it is exposed through COM.
  /// </summary>
  [Guid("80DF8D6B-1CD9-49A7-8D24-EDAC26978B46")]
  public enum swUserPreferenceOption_e
  {
    swDetailingNoOptionSpecified = 0,
    swDetailingAnnotation = 100,
    swDetailingAngleDimension = 201,
    swDetailingAngularRunningDimension = 209,
    swDetailingArcLengthDimension = 202,
    /// <summary>
    /// Hex and decimal literals are mixed, so 0x12f is 303 and sits with the 300-band entries.
    /// </summary>
    swDetailingAuxiliaryView = 0x12f,
    swDetailingBalloon = 0x65,
    swDetailingBendTable = 0x131,
    swDetailingBillOfMaterial = 0x98,
    swDetailingChamferDimension = 0xcb,
    swDetailingDatum = 0x66,
    swDetailingDetailView = 0x12d,
    swDetailingDiameterDimension = 0xcc,
    swDetailingDimension = 200,
    swDetailingDrawingView = 300,
    swDetailingGeneralTable = 0x97,
    swDetailingGeometricTolerance = 0x67,
    swDetailingHoleDimension = 0xcd,
    swDetailingHoleTable = 0x99,
    swDetailingLinearDimension = 0xce,
    swDetailingLocationLabel = 0x135,
    swDetailingMiscView = 308,
    swDetailingNote = 0x68,
    swDetailingOrdinateDimension = 0xcf,
    swDetailingOrthoView = 0x130,
    swDetailingPunchTable = 0x132,
    swDetailingRadiusDimension = 0xd0,
    swDetailingRevisionCloud = 0x6b,
    swDetailingRevisionTable = 0x9a,
    swDetailingSectionView = 0x12e,
    swDetailingSurfaceFinishSymbol = 0x69,
    swDetailingTableAnnotation = 0x96,
    swDetailingWeldSymbol = 0x6a,
    /// <summary>
    /// 307 is a table entry placed inside the 300 band rather than the 150 band.
    /// </summary>
    swDetailingWeldTable = 307,
  }
}
