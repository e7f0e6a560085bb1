/*
 * Describes a retention policy: its name, the retention types it covers, a duration in seconds, a
 * document state, and a system-policy flag.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentRetentionPolicyDto
  {
    public string DocumentRetentionPolicyId { get; set; }

    public string Name { get; set; }

    public DocumentRetentionType[] RetentionTypes { get; set; }

    public int RetentionSeconds { get; set; }

    public string DocumentStateId { get; set; }

    public bool IsSystemPolicy { get; set; }
  }
}
