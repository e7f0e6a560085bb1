/*
 * Signals that a second factor is needed. A null message becomes the fixed default text, and the
 * extra properties carry detail for whoever catches it.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinSecondFactorRequiredException : JaldaLinSecurityException
    {
        public JaldaLinSecondFactorRequiredException() : this(null) { }
        public JaldaLinSecondFactorRequiredException(string message) : this(message, null) { }
        public JaldaLinSecondFactorRequiredException(string message, Exception innerException) : base(message ?? "Second factor authentication is required.", innerException) { }

        /// <summary>
        /// No constructor sets these properties, so they stay false, null or zero unless the
        /// thrower fills them in.
        /// </summary>
        public bool TextTfa { get; set; }
        public bool EmailTfa { get; set; }
        public bool GoogleTfa { get; set; }
        public bool PhoneTfa { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public int DaysToRememberDevice { get; set; }
    }
}
