namespace galtaNo
{
    /// <summary>
    /// User ids of the add-in's commands.
    /// </summary>
    public enum MainItems
    {
        ExportSheetMetal2DXF = 1,
        BoundingBox = 3,
        BarcodeEncode = 4,
        BarcodeSettings = 5,
        About = 8
    }
}
