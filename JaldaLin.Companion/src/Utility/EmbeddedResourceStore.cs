using System;
using System.IO;
using System.Resources;

using JaldaLin.Validations;

namespace JaldaLin.Utility
{
    /// <summary>
    /// Opens resources embedded in the assembly of an anchor type, each named relative to the
    /// anchor type's namespace (for "MainIcon.ico" and an anchor in A.B, the manifest name is
    /// "A.B.MainIcon.ico").
    /// </summary>
    public class EmbeddedResourceStore
    {
        public EmbeddedResourceStore (Type anchorType)
        {
            Requires.NotNull (anchorType, nameof (anchorType));
            _anchorType = anchorType;
        }

        /// <summary>
        /// Returns a new stream over the resource; the caller owns and disposes it.
        /// </summary>
        /// <exception cref="MissingManifestResourceException">The assembly embeds no such resource.</exception>
        public Stream GetStream (string resourceName)
        {
            Requires.NotNullOrEmpty (resourceName, nameof (resourceName));

            // GetManifestResourceStream yields null for an unknown name; that is turned into an
            // error naming the resource rather than a null the caller trips over later.
            var stream = _anchorType.Assembly.GetManifestResourceStream (_anchorType, resourceName);

            if (stream == null)
            {
                throw new MissingManifestResourceException (
                    $"The assembly '{_anchorType.Assembly.GetName ().Name}' embeds no resource '{_anchorType.Namespace}.{resourceName}'.");
            }

            return stream;
        }

        // private members
        private readonly Type _anchorType;
    }
}
