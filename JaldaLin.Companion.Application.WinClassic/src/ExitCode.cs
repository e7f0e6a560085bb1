namespace JaldaLin.Companion.Application.WinClassic
{
    /// <summary>
    /// Values are returned as the process exit code.
    /// </summary>
    public enum ExitCode
    {
        /// <summary>
        /// Numbers are external meanings; don't renumber.
        /// </summary>
        NoError = 0,
        GenericError = 1,
        InvalidCommandLineArguments = 2,
        ElevatedContextDetected = 3,
        AnotherInstanceAlreadyRunning = 4,
        MainInstanceCouldNotBeLocated = 5
    }
}
