/*
 * Holds a fixed RSA public key in the .NET XML key format, meant to initialize an algorithm that
 * checks signatures.
 */
using System;

namespace JaldaLin.Companion.Configuration
{
	public class CommonCryptographySignatureVerificationConfiguration
	{
		/// <summary>
		/// Only Modulus and Exponent are present, so a key loaded from this can verify signatures
		/// but cannot create them.
		/// </summary>
		public String SigningAlgorithmInitializationParameters { get; } = "<RSAKeyValue>\r\n             <Modulus>1UdKDeL+sOKCiFkW3AL01OsFB7T08oF6Q267cbG5hiaSpYlZRnk9Js+5cmNQXvlG14iUYe/smojK3O00NWBmaOUVR4pD69vWJz/zClW0LnyTlmYeX4lDoGUTTOeoyDGYwhh2cltxGslEWu7CHgWF6gXyrmbJb4NDxV4BTWnnAFfsT7yHsZyCYS37FSS7Ego/a0186yC19qcgolEwctWlLD4hZQJfdPmEGpbdoG4DfomfRKU2nZsnDgOhPBD66oBsoUQlkdl57Sf2mrBQvT2NYh+rd9d15XUCIucbt5/t3BIGcs2Cj+mZe5pnuJNj0BLOZKOgyhRyVeAkYwri2TuK6Q==</Modulus>\r\n            <Exponent>AQAB</Exponent>\r\n        </RSAKeyValue>";
	}
}
