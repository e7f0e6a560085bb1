/*
 * Abstract base for a transition between document states, holding its type, its source,
 * destination and failure states, its trigger and enabled flags, its priority, and its creation
 * date. The admin and user transition DTOs inherit it unchanged.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public abstract class DocumentStateTransitionDto
  {
    public string DocumentStateTransitionId { get; set; }

    public DocumentStateTransitionType TransitionType { get; set; }

    public string SourceDocumentStateId { get; set; }

    public string DestinationDocumentStateId { get; set; }

    public string FailedTransitionDocumentStateId { get; set; }

    public bool IsAutomaticallyTriggered { get; set; }

    public bool IsEnabled { get; set; }

    public int Priority { get; set; }

    public DateTimeOffset CreationDate { get; set; }
  }
}
