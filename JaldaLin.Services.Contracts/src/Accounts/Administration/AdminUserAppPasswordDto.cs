/*
 * Adds an account identifier to the inherited app password fields, for administrator requests.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
  public class AdminUserAppPasswordDto : UserAppPasswordDto
  {
    public string AccountId { get; set; }
  }
}
