/*
 * Bit-flag set of two-factor methods: None is 0 and each method owns one bit, so Text | Email is
 * 0b0011.
 */
using System;

namespace JaldaLin.Services.Contracts.Authentication
{
  [Flags]
  public enum TfaMethod
  {
    None                = 0b0000,
    Text                = 0b0001,
    Email               = 0b0010,
    Phone               = 0b0100,
    GoogleAuthenticator = 0b1000
  }
}
