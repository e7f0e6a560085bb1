/*
 * Carries one document's move from a source state to a destination state, with its transition
 * status, start time, an optional end time and error text.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class ActiveDocumentStateTransitionDto
    {      
        public string ActiveDocumentStateTransitionId { get; set; }

        public string DocumentStateTransitionId { get; set; }       
       
        public string DocumentId { get; set; }

        public string SourceDocumentStateId { get; set; }

        public string DestinationDocumentStateId { get; set; }

        public ActiveDocumentStateTransitionStatus TransitionStatus { get; set; }

        public DateTimeOffset TransitionStartDate { get; set; }

        public DateTimeOffset? TransitionEndDate { get; set; }

        public string ErrorMessage { get; set; }
    }
}
