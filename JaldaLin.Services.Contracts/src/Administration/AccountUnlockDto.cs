/*
 * Record type, so equality compares AccountId values rather than references.
 */
namespace JaldaLin.Services.Contracts.Administration
{
    public record AccountUnlockDto
    {
        public string AccountId { get; set; }        
    }
}
