/*
 * Codes for the outcome of opening a document and for its kind; in both enums zero, the default
 * value, means no error or an unknown kind.
 */
namespace SW_API.DocumentManager
{
    public enum DocumentOpenError
    {
        OpenErrorNone = 0,
        OpenErrorFail = 1,
        OpenErrorNonSW = 2,
        OpenErrorFileNotFound = 3,
        OpenErrorFileReadOnly = 4,
        OpenErrorNoLicense = 5,
        OpenErrorFutureVersion = 6
    }

    public enum DocumentType
    {
        Unknown = 0,
        Part = 1,
        Assembly = 2,
        Drawing = 3
    }
}
