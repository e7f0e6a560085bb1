/*
 * Search criteria for accounts; AccountType is nullable, so it can be left unset.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class AccountSearchDto
    {
        public AccountType? AccountType { get; set; }
    }
}
