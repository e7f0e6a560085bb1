/*
 * Numbers account kinds from 1, so the default value zero names none.
 */
namespace JaldaLin.Services.Contracts.Administration
{
    public enum AccountType
    {
        User = 1,
        ServiceAccount = 2,
        SharedAccount = 3
    }
}
