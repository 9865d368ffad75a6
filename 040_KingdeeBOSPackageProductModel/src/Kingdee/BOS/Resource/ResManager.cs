namespace Kingdee.BOS.Resource
{
    internal class ResManager
    {
        internal static string LoadKDString(string pattern, string num, SubSystemType type)
        {
            return pattern;
        }
    }
}
