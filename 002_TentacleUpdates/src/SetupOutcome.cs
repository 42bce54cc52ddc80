// What the account mode achieved (Program.OnGuiMode); Failed: the account check refused the account.
[System.Flags]
internal enum SetupOutcome
{
	/// <summary>
	/// Powers of two, so outcomes combine; AccountConfigured | TaskInstalled is 3.
	/// </summary>
	None = 0,
	AccountConfigured = 1,
	TaskInstalled = 2,
	Failed = 4
}
