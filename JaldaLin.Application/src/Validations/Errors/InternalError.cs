namespace JaldaLin.Validations.Errors
{
    /// <summary>
    /// An internal error has occurred.
    /// </summary>
    public class InternalError : Error
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalError"/> class; a null message gets a default one.
        /// </summary>
        public InternalError(string message, string details)
            : base(message ?? "An internal error has occurred.", details)
        {
        }
    }
}
