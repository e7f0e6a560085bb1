using CommandLine;

namespace JaldaLin.Companion.Application.WinClassic.CommandLine
{
    /// <summary>
    /// The verb of the offline configuration file association (GlobalHostExtensionManagementService's
    /// ImportConfigurationVerbName): "&lt;exe&gt;" import "%1".
    /// </summary>
    [Verb("import", HelpText = "Hands a client configuration file to the running main app")]
    public class CommandLineImportConfigurationFileOptions
    {
        [Value(0, Required = true, HelpText = "The client configuration file to import.")]
        public string ConfigurationFilePath { get; set; }
    }
}
