/*
 * Inherits every DocumentDto field and declares none of its own.
 */
namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentFileDto : DocumentDto
    {
    }
}
