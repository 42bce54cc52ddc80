// The vendor's user helper: DEFAULT is the account this program runs as, DOMAIN\user.
using System;

namespace EllaVanLib
{
    public static class WinUserHelper
    {
        public enum User
        {
            DEFAULT
        }

        public static string GetName(User user)
        {
            return Environment.UserDomainName + "\\" + Environment.UserName;
        }
    }
}
