using System.Runtime.Serialization;

namespace JaldaLin.Validations.Metadata
{
    /// <summary>
    /// An <see cref="OperationResult"/> whose data is typed; what the Web API client returns.
    /// </summary>
    [DataContract(Name = "OperationResult")]
    public class OperationResult<TData> : OperationResult
    {
        /// <summary>
        /// Gets or sets the operation result data (the same value as the base <see cref="OperationResult.Data"/>).
        /// </summary>
        [DataMember]
        public new TData Data
        {
            get { return base.Data is TData data ? data : default(TData); }
            set { base.Data = value; }
        }
    }
}
