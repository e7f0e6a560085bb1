/*
 * Holds two nullable integers, a page index and an area box pixel size, either of which may be
 * left null.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentFilePreviewParametersDto
    {
        public int? PageIndex { get; set; }

        public int? AreaBoxPixels { get; set; }
    }
}
