using JaldaLin.Validations;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Utilities for helping to make it easy to work with certificates
    /// </summary>
    public static class X509Extensions
    {
        /// <summary>
        /// The user store is searched before the machine store, so a match in the user store wins.
        /// </summary>
        private static readonly StoreLocation[] _validStoreLocations = new[]
{
            StoreLocation.CurrentUser,
            StoreLocation.LocalMachine
        };

        /// <summary>
        /// Loads the X509 given a store and a thumbprint.  Will throw an ArgumentException if nothing can be found
        /// </summary>
        /// <param name="storeName">The name of the store to search.</param>
        /// <param name="certThumbprint">The thumbprint.</param>
        /// <param name="mustHavePrivateKey">if set to <c>true</c> [requires the private key be present].</param>
        /// <returns></returns>
        public static X509Certificate2 LoadCertificateByThumbprintOrThrow(this StoreName storeName, string certThumbprint, bool mustHavePrivateKey = true)
        {
            var cert = TryLoadCertificateByThumbprint(storeName, certThumbprint, mustHavePrivateKey);
            if (cert == null)
            {
                // The message shows the thumbprint and store name, but not the private-key
                // requirement that may have filtered a match out.
                throw new System.ArgumentException($"Unable to load the certificate with thumbprint '{certThumbprint}' in store '{storeName}', in either the user scope or the machine scope", nameof(certThumbprint));
            }

            return cert;
        }

        /// <summary>
        /// Attempts to load the X509 given a store and a thumbprint.
        /// </summary>
        /// <param name="storeName">The name of the store to search.</param>
        /// <param name="certThumbprint">The thumbprint.</param>
        /// <param name="mustHavePrivateKey">if set to <c>true</c> [requires the private key be present].</param>
        /// <returns></returns>
        public static X509Certificate2 TryLoadCertificateByThumbprint(this StoreName storeName, string certThumbprint, bool mustHavePrivateKey = true)
        {
            // OpenExistingOnly makes Open throw when the store is missing instead of creating it.
            Requires.NotNullOrEmpty(certThumbprint, nameof(certThumbprint));

            var openFlags = OpenFlags.OpenExistingOnly;
            foreach (var location in _validStoreLocations) {
                using (var store = new X509Store(storeName, location)) {
                    try
                    {
                        store.Open(openFlags);
                    }
                    catch (System.Security.Cryptography.CryptographicException)
                    {
                        // The store does not exist in this location; search the next one.
                        continue;
                    }
                    // validOnly is false so expired or untrusted certificates are still found; the
                    // newest NotBefore comes first.
                    var orderedCerts = store.Certificates.Find(X509FindType.FindByThumbprint, certThumbprint, validOnly: false)
                                                        .OfType<X509Certificate2>()
                                                        .Where(cert => cert != null && (!mustHavePrivateKey || cert.HasPrivateKey))
                                                        .OrderByDescending(cert => cert.NotBefore)
                                                        .ToArray();

                    // return the first one, but then dispose the others
                    if (orderedCerts.Length > 0) {
                        var cert = orderedCerts[0];
                        // The certificates that are not returned are disposed so they do not hold
                        // on to native handles; the caller owns the returned one.
                        foreach (var otherCert in orderedCerts.Skip(1))
                        {
                            otherCert.Dispose();
                        }

                        return cert;
                    }
                }
            }

            // Null is returned when neither location has a match.
            return null;
        }
    }
}
