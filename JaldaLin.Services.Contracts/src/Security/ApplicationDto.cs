/*
 * Holds an application's id, name and description, with a flag marking it as system reserved.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class ApplicationDto
    {
        public string ApplicationId { get; set; }

        public string ApplicationName { get; set; }

        public string ApplicationDescription { get; set; }

        public bool IsSystemReserved { get; set; }
    }
}
