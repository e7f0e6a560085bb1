/*
 * Search filter made of one document id and an array of transition statuses.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class ActiveDocumentStateTransitionSearchDto
    {
        public string DocumentId { get; set; }

        public ActiveDocumentStateTransitionStatus[] Statuses { get; set; }
    }
}
