/*
 * Carries the identifier of the account an administrator asks to unlock.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
  public class AdminAccountUnlockDto
  {
    public string AccountId { get; set; }
  }
}
