/*
 * One integration, keyed by a Guid, with its application type, state, a disabled flag and a
 * username.
 */
using System;

namespace JaldaLin.Services.Contracts.Integration
{
    public class IntegrationDto
    {
        public Guid IntegrationKey { get; set; }
        
        public IntegrationApplicationType ApplicationType { get; set; }
        
        public IntegrationState State { get; set; }
        
        public bool Disabled { get; set; }
        
        public string Username { get; set; }
    }
}
