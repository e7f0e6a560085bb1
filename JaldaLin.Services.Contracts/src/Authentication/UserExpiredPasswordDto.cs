/*
 * Carries the user name, the current password, and a new password entered twice.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class UserExpiredPasswordDto
  {
    public string UserName { get; set; }

    public string Password { get; set; }

    public string NewPassword { get; set; }

    public string ConfirmNewPassword { get; set; }
  }
}
