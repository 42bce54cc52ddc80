// How the configuration wizard ended (DbWizardRunner.Probe): finished, closed before Finish, failed.
internal enum ProbeResult
{
    Ok,
    /// <summary>
    /// Cancel still stores data and starts the configuration tool, but skips starting the program
    /// named in the registry.
    /// </summary>
    Cancel,
    Failed
}
