/*
 * Defines three integration requirement kinds with fixed numeric values.
 */
namespace JaldaLin.Services.Contracts.Integration
{
    public enum IntegrationRequirementType
    {
        ProvideValue = 0,
        ExternalInteraction = 1,
        ReadonlyInfo = 2
    }
}
