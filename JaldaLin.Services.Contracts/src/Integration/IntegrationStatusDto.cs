/*
 * Reports an integration's state together with its requirements. Each requirement has a
 * requirement type, a code, a name, a description and a value.
 */
namespace JaldaLin.Services.Contracts.Integration
{
    public class IntegrationStatusRequirementDto
    {
        public IntegrationRequirementType RequirementType { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Value { get; set; }
    }

    public class IntegrationStatusDto
    {
        public IntegrationState State { get; set; }

        public IntegrationStatusRequirementDto[] Requirements { get; set; }
    }
}
