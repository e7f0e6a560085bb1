/*
 * Declares no members, so an instance carries no data of its own.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentFilePreviewDto
    {
    }
}
