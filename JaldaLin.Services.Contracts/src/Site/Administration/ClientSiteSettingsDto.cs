/*
 * Site settings: format strings for display names and file names, an index browser toggle, the
 * document search method, and two timeouts.
 */
using JaldaLin.Services.Contracts.General;

namespace JaldaLin.Services.Contracts.Site.Administration
{
    public class ClientSiteSettingsDto
    {
        public string DocumentDisplayNameFormat { get; set; }

        public string FileNameFormat { get; set; }

        public bool IsIndexBrowserEnabled { get; set; }

        public DocumentSearchMethod DocumentSearchMethod { get; set; }

        /// <summary>
        /// Both timeouts are whole seconds held in an int.
        /// </summary>
        public int SessionTimeoutSeconds { get; set; }

        public int RememberMeTimeoutSeconds { get; set; }
    }
}
