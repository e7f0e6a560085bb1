namespace JaldaLin.Services.Contracts.Email
{
    public class EmailRecipient
    {
        public string EmailAddress { get; set; }

        public string DisplayName { get; set; }
    }
}
