/// <summary>
/// Declares InstallTask, which takes a user and password and returns a bool, plus Reset.
/// </summary>
internal interface IWizardValidator
{
    bool InstallTask(string user, string password);

    void Reset();
}
