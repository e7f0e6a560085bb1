/*
 * Lists per-group access rights for a single document state.
 */
namespace JaldaLin.Services.Contracts.Administration
{
  public class DocumentStateGroupsAccessRightsDto
  {
    public string DocumentStateId { get; set; }

    public DocumentStateGroupAccess[] GroupsAccess { get; set; }
  }
}
