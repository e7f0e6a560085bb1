namespace JaldaLin.Validations.Errors
{
    /// <summary>
    /// The request was not authenticated by the server.
    /// </summary>
    public class NotAuthenticatedSecurityError : Error
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotAuthenticatedSecurityError"/> class.
        /// </summary>
        public NotAuthenticatedSecurityError()
            : base("The request was not authenticated by the server.", null)
        {
        }
    }
}
