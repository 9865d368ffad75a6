/*
 * Exposes shared display texts as static properties; each getter asks ResManager.LoadKDString for
 * the text under its own key in the BOS subsystem, passing a default text, and every read calls
 * ResManager again.
 */
namespace Kingdee.BOS.Resource
{
    /// <summary>Texts that many screens show (yes/no, column headers), looked up through ResManager.</summary>
    public static class ResCacheManager
    {
        public static string Yes
        {
            get { return ResManager.LoadKDString("是", "ResCacheManager.Yes", SubSystemType.BOS); }
        }

        public static string No
        {
            get { return ResManager.LoadKDString("否", "ResCacheManager.No", SubSystemType.BOS); }
        }

        /// <summary>Header of a code (number) column.</summary>
        public static string CODE
        {
            get { return ResManager.LoadKDString("编码", "ResCacheManager.CODE", SubSystemType.BOS); }
        }

        /// <summary>
        /// Same default text as CODE but its own resource key, so the two can be translated apart.
        /// </summary>
        public static string NUMBER
        {
            get { return ResManager.LoadKDString("编码", "ResCacheManager.NUMBER", SubSystemType.BOS); }
        }

        public static string NAME
        {
            get { return ResManager.LoadKDString("名称", "ResCacheManager.NAME", SubSystemType.BOS); }
        }

        public static string REMARKS
        {
            get { return ResManager.LoadKDString("备注", "ResCacheManager.REMARKS", SubSystemType.BOS); }
        }
    }
}
