internal interface IWizardValidator
{
    bool Validate(string first, string second);

    void Reset();
}
