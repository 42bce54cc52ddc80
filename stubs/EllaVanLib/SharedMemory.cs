// Stand-in for Windows shared memory: a named block is a file of this machine's temporary folder,
// so that a message one process writes can be read by another.
using System.IO;

namespace EllaVanLib
{
    public static class Constants
    {
        /// <summary>Name of the shared memory block the providers program reports its errors in.</summary>
        public const string ncSMKeyPAM = "EllaVanPAMSharedMemory";
    }

    /// <summary>
    /// Vendor library exception.
    /// </summary>
    public class EllaVanException : System.Exception
    {
    }
}

namespace EllaVanLib.SharedMemory
{
    public class SharedMemoryClass
    {
        private string path;

        public SharedMemoryClass(string name)
        {
            path = Path.Combine(Path.GetTempPath(), name);
        }

        public void WriteToSM(string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
