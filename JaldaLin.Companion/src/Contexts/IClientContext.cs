/*
 * Lets code read a client id without being able to set it.
 */
namespace JaldaLin.Companion.Contexts
{
    public interface IClientContext
    {
        public string ClientId { get; }
    }
}
