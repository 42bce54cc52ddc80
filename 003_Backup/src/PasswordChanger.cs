/*
 * Changes an account's password through the loaded provider whose Guid matches the one given, and
 * throws if no provider matches.
 */
using System;
using System.Security;

internal sealed class PasswordChanger
{
    #region private members

    private string _account = string.Empty;

    private string _providerGUID = string.Empty;

    #endregion  //private members

    #region internal members

    internal PasswordChanger(string qAccount, string providerGUID)
    {
        this._account = qAccount;
        this._providerGUID = providerGUID;
    }

    /// <summary>
    /// Scans the providers in order and uses the first exact Guid match. When nothing matches it
    /// throws, so the caller's exception path reports the failure.
    /// </summary>
    internal void ApplyPassword(SecureString qNewPassword)
    {
        bool success = false;
        for (int i = 0; i < Program.ProviderManager.Providers.Count; i++)
        {
            if (Program.ProviderManager.Providers[i].Guid == _providerGUID)
            {
                Program.ProviderManager.Providers[i].ChangePassword(_account, qNewPassword);
                success = true;
                break;
            }
        }

        if (!success)
        {
            throw new Exception("Failed to change password of the administrative account registered for AD domain.");
        }
    }

    #endregion  // internal members
}
