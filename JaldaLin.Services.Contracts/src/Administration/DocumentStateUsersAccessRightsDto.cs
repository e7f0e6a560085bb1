/*
 * Lists per-account access rights for a single document state.
 */
namespace JaldaLin.Services.Contracts.Administration
{
  public class DocumentStateUsersAccessRightsDto
  {
    public string DocumentStateId { get; set; }

    public DocumentStateUserAccess[] AccountAccess { get; set; }
  }
}
