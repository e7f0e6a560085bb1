namespace JaldaLin.Validations.Errors
{
    /// <summary>
    /// The request is not valid.
    /// </summary>
    public class InvalidRequestError : Error
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRequestError"/> class; a null message gets a default one.
        /// </summary>
        public InvalidRequestError(string message, string details)
            : base(message ?? "The request is not valid.", details)
        {
        }
    }
}
