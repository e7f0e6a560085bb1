/*
 * Maps a two-factor method to its display name from AuthenticationConstants and returns an empty
 * string for any value without its own case.
 */
using System;

namespace JaldaLin.Services.Contracts.Authentication
{
  public static class TfaMethodName
  {
    public static string GetDisplayName( TfaMethod tfaMethod )
    {
      switch ( tfaMethod )
      {
        case TfaMethod.Email:
          return AuthenticationConstants.TfaEmail;
        case TfaMethod.Text:
          return AuthenticationConstants.TfaText;
        case TfaMethod.Phone:
          return AuthenticationConstants.TfaPhone;
        case TfaMethod.GoogleAuthenticator:
          return AuthenticationConstants.TfaGoogleAuth;
        // None lands here, and so does any combined flag value such as Text | Email (0b0011),
        // because it matches no single case.
        default:
          return String.Empty;
      }
    }
  }
}
