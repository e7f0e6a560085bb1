/*
 * Administrative subclass of DocumentStateDto that declares no members of its own.
 */
namespace JaldaLin.Services.Contracts.DocumentStates.Administration
{
    public class AdminDocumentStateDto : DocumentStateDto
    {
    }
}
