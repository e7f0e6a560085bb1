/*
 * Document state search criteria; Features and AccessRights are nullable so either can stay unset,
 * and Features can hold combined flags.
 */
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.DocumentStates
{
    public class DocumentStateSearchDto
    {
        public string Name { get; set; }
        
        public DocumentStateFeatureFlags? Features { get; set; }

        public DocumentAccessRight? AccessRights { get; set; }
    }
}
