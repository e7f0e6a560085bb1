/*
 * Holds the settings for a document intelligence resource: an on/off switch, classifier, endpoint,
 * key, and two integer confidence thresholds.
 */
namespace JaldaLin.Services.Contracts.Administration
{
  public class AdminDocumentIntelligenceConfigurationDto
  {
    public string DocumentIntelligenceConfigurationId { get; set; }

    public bool IsEnabled { get; set; }

    public string ResourceClassifierId { get; set; }

    public string ResourceServiceEndpoint { get; set; }

    public string ResourceApiKey { get; set; }

    /// <summary>
    /// Two separate thresholds, one for each transition case the property names describe; both are
    /// plain ints and no range is enforced here.
    /// </summary>
    public int ConfidenceScoreThresholdRemoteValuesRetainedTransitionNotAllowed { get; set; }

    public int ConfidenceScoreThresholdRemoteValuesRetainedTransitionAllowed { get; set; }
  }
}
