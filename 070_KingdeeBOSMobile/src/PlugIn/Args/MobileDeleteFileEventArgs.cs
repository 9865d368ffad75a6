/*
 * Passes a page key and the list of File objects to delete on the server to a plug-in. The list
 * reference is stored as given, so any later change to that list is visible through FileNameArray.
 */
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    /// <summary>
    /// 移动端删除服务器附件插件事件参数
    /// </summary>
    public class MobileDeleteFileEventArgs
    {
        public MobileDeleteFileEventArgs(string key, List<File> fileNameArray)
        {
            this.Key = key;
            this.FileNameArray = fileNameArray;
        }
        /// <summary>
        /// 页面key
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 要删除的附件文件名
        /// </summary>
        public List<File> FileNameArray { get; private set; }
    }
}
