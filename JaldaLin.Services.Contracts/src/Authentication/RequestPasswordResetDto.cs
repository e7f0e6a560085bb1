/*
 * Asks for a password reset by email address, with a separate humanity-check value.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class RequestPasswordResetDto
  {
    public string EmailAddress { get; set; }

    public string HumanityCheck { get; set; }
  }
}
