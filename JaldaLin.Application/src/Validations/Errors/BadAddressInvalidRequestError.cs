namespace JaldaLin.Validations.Errors
{
    /// <summary>
    /// The requested address was not found on the server.
    /// </summary>
    public class BadAddressInvalidRequestError : InvalidRequestError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BadAddressInvalidRequestError"/> class.
        /// </summary>
        public BadAddressInvalidRequestError()
            : base("The requested address was not found on the server.", null)
        {
        }
    }
}
