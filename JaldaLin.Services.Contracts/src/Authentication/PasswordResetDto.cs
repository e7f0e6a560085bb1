/*
 * Carries a reset token with the new password entered twice.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class PasswordResetDto
  {
    public string Token { get; set; }

    public string NewPassword { get; set; }

    public string ConfirmPassword { get; set; }
  }
}
