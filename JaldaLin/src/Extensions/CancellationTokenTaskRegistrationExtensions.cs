/*
 * Wraps a cancellation token in a CancellationTokenTaskRegistration, so the token can be used
 * wherever that registration type is expected.
 */
namespace JaldaLin.Extensions
{
    public static class CancellationTokenTaskRegistrationExtensions
    {
        public static CancellationTokenTaskRegistration ToTask(this System.Threading.CancellationToken cancellationToken)
        {
            return new CancellationTokenTaskRegistration(cancellationToken);
        }
    }
}
