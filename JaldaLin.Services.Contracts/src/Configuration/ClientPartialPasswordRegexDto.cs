/*
 * Pairs a caption with a regular expression pattern string.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public class ClientPartialPasswordRegexDto
  {
    public string Caption { get; set; }

    public string RegexPattern { get; set; }
  }
}
