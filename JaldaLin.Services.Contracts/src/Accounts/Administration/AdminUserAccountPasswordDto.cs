/*
 * Carries a new password set by an administrator for one account, entered twice for confirmation.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
  public class AdminUserAccountPasswordDto
  {
    public string AccountId { get; set; }

    public string NewPassword { get; set; }

    public string ConfirmPassword { get; set; }
  }
}
