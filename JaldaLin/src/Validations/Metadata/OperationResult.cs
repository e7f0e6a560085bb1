namespace JaldaLin.Validations.Metadata
{
  using System.Runtime.Serialization;

  using JaldaLin.Validations.Errors;

  /// <summary>
  /// Data has no DataMember attribute, so data-contract serialization leaves it out and only
  /// Metadata, Errors and Success are written.
  /// </summary>
  [DataContract(Name = "OperationResult")]
  public class OperationResult
  {
    /// <summary>
    /// Class instance constructor
    /// </summary>
    public OperationResult()
    {
      // Errors starts as an empty array rather than null, so callers can enumerate it without
      // checks.
      this.Errors = new Error[0];
    }

    /// <summary>
    /// Describes entity validation metadata
    /// </summary>
    [DataMember]
    public EntityMetadata Metadata { get; set; }

    /// <summary>
    /// Errors returned after executing the operation
    /// </summary>
    [DataMember]
    public Error[] Errors { get; set; }

    /// <summary>
    /// Indicated whether operation was successful or not
    /// </summary>
    [DataMember]
    public bool Success { get; set; }

    /// <summary>
    /// Operation result
    /// </summary>
    public object Data { get; set; }
  }
}
