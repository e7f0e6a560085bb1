/*
 * Holds one user message together with its importance level.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public class ClientConfigurationUserMessageDto
  {
    public string Message { get; set; }

    public UserMessageImportance Importance { get; set; }
  }
}
