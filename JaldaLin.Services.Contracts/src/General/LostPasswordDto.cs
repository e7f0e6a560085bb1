/*
 * Carries the email address and humanity-check answer for a lost-password request.
 */
namespace JaldaLin.Services.Contracts.General
{
    public class LostPasswordDto
    {
        public string EmailAddress { get; set; }
        public string HumanityCheck { get; set; }
    }
}
