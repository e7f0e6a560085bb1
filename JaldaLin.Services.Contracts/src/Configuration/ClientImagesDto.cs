/*
 * Has no members; only the type itself is exposed.
 */
namespace JaldaLin.Services.Contracts.Configuration
{
  public class ClientImagesDto
  {
  }
}
