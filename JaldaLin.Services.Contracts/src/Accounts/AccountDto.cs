/*
 * Carries an account's identifier, its kind and two status flags; the AccountType enum puts
 * Unknown at zero, so an account whose kind is never set reads as Unknown.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class AccountDto
    {
        public string AccountId { get; set; }

        public AccountType AccountType { get; set; }

        public bool IsAccountActive { get; set; }

        public bool IsAccountLocked { get; set; }
    }

    public enum AccountType
    {
        Unknown = 0,

        User = 1,

        Service = 2
    }
}
