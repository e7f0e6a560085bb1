/*
 * States a transition run can be in, from Queued to Finished; None is the zero default.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public enum ActiveDocumentStateTransitionStatus
  {
    None,
    Queued,
    Executing,
    Deferred,
    Finished
  }
}
