/*
 * Lists integration states; a default-initialized value is Unknown, which is zero.
 */
namespace JaldaLin.Services.Contracts.Integration
{
    public enum IntegrationState
    {
        Unknown = 0,
        NotCreated = 1,
        RequirementsNotMet = 2,
        Ready = 3
    }
}
