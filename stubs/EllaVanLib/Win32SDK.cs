// The vendor's Win32 helpers: only the system message text of a Windows error code.
using System.ComponentModel;

namespace EllaVanLib
{
    public static class Win32SDK
    {
        public static string GetErrorMessage(int code)
        {
            return new Win32Exception(code).Message;
        }
    }
}
