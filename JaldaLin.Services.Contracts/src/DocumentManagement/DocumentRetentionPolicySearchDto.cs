/*
 * Filters retention policies by state and retention types, with a dry-run flag.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentRetentionPolicySearchDto
  {
    public string DocumentStateId { get; set; }

    public DocumentRetentionType[] DocumentRetentionTypes { get; set; }

    public bool IsDryRun { get; set; }
  }
}
