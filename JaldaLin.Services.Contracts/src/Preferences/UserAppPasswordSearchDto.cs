/*
 * Single flag that chooses whether inactive app passwords are included.
 */
namespace JaldaLin.Services.Contracts.Preferences
{
    public class UserAppPasswordSearchDto
    {
        public bool IncludeInactive { get; set; }
    }
}
