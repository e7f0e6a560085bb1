/*
 * Pairs a reset token with an email address for validation.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class ValidatePasswordResetDto
  {
    public string Token { get; set; }

    public string Email { get; set; }
  }
}
