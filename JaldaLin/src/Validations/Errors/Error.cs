namespace JaldaLin.Validations.Errors
{
	/// <summary>
	/// An error reported by an operation (OperationResult.Errors); subclasses mark the failure kind.
	/// </summary>
	public class Error
	{
		public Error()
		{
		}

		public Error(string message, string details)
		{
			Message = message;
			Details = details;
		}

		public string Message { get; set; }

		public string Details { get; set; }
	}
}
