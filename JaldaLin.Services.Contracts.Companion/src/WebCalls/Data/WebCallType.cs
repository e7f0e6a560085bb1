/*
 * Enum with Unknown as 0; FileUpload is 1 and FileDownload is 2.
 */
namespace JaldaLin.Services.Contracts.Companion.WebCalls.Data
{
    public enum WebCallType
    {
        Unknown = 0,
        FileUpload,
        FileDownload
    }
}
