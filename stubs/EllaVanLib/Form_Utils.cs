// The vendor's form helper: whether a dialog stays on top.
namespace EllaVanLib
{
    public static class Form_Utils
    {
        public static bool TopMostDefine(bool topMost)
        {
            return topMost;
        }
    }
}
