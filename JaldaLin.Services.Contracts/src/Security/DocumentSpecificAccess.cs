/*
 * Names a single document by its id string.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class DocumentSpecificAccess
    {
        public string DocumentId { get; set; }
    }
}
