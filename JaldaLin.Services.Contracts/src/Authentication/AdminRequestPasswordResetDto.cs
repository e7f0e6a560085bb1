/*
 * Identifies, by user name, the account an administrator requests a password reset for.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class AdminRequestPasswordResetDto
  {
    public string UserName { get; set; }
  }
}
