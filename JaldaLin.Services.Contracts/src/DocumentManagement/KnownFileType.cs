/*
 * Lists file extensions as constants, each with its leading dot; TIFF appears in both its
 * three-letter and four-letter forms.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public sealed class KnownFileType
  {
    public const string Tif = ".tif";
    public const string Tiff = ".tiff";
    public const string Pdf = ".pdf";
    public const string Doc = ".doc";
    public const string Docx = ".docx";
    public const string Xls = ".xls";
    public const string Xlsx = ".xlsx";
  }
}
