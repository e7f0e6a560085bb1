/*
 * Ties one document state id to an array of DocumentAccessRight values.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class DocumentStateAccessRights
    {
        public string DocumentStateId { get; set; }

        public DocumentAccessRight[] AccessRights { get; set; }
    }
}
