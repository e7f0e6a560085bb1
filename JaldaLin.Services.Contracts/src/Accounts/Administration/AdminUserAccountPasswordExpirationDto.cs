/*
 * Names the single account whose password expiration an administrator acts on.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
  public class AdminUserAccountPasswordExpirationDto
  {
    public string AccountId { get; set; }
  }
}
