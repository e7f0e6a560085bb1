namespace JaldaLin.Validations.Errors
{
    /// <summary>
    /// The request is not authorized by the server.
    /// </summary>
    public class NotAuthorizedSecurityError : Error
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotAuthorizedSecurityError"/> class.
        /// </summary>
        public NotAuthorizedSecurityError()
            : base("The request is not authorized by the server.", null)
        {
        }
    }
}
