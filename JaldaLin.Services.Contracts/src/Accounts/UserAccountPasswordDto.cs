/*
 * Holds a user's own password change: the current password, then the new one entered twice.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
  public class UserAccountPasswordDto
  {
    public string AccountId { get; set; }

    public string CurrentPassword { get; set; }

    public string NewPassword { get; set; }

    public string ConfirmPassword { get; set; }
  }
}
