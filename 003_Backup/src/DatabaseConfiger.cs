namespace ProvidersTool
{
    public partial class DatabaseConfiger
    {
        #region Directory names

        // Container of the computer accounts in the WinNT directory of a domain
        private const string ComputerObjectName = "Computers";
        /// <summary>
        /// These are compared with lower-cased SchemaClassName, so they must stay lower case.
        /// </summary>
        private const string ComputerType = "computer";
        private const string UserType = "user";
        // Method of a WinNT group that lists its members
        private const string MembersPropertyName = "Members";

        #endregion
    }
}
