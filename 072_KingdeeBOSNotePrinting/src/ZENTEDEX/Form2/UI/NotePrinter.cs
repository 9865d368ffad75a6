/*
 * Hands out one KDPrinter per NotePrinter, created lazily from the StaticResource given to the
 * constructor.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Resources;
using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI
{
    /// <summary>
    /// 推荐使用静态资源的构造
    /// </summary>
    public class NotePrinter
    {

        /// <summary>
        /// 获取套打插件
        /// </summary>
        /// <returns></returns>
        public KDPrinter GetPrinter()
        {
            // The first call creates the printer with StaticRes, and later calls return the same
            // instance. After the obsolete constructor, StaticRes is null and is passed as is.
            if (ctrlPrint == null)
            {
                ctrlPrint = new KDPrinter(StaticRes);
            }
            return ctrlPrint;
        }
        private KDPrinter ctrlPrint;



        private void SetButtonBackgroundVisible(bool isVisible)
        {
        }

        private void SetButtonBackgroundSelected(bool isSelected)
        {
        }

        private static string GetMLS(string key,string defaultValue)
        {
            return "";
        }

        /// <summary>
        /// 构造函数
        /// 
        /// 废弃，引入静态缓存
        /// </summary>
        [Obsolete("废弃，引入静态缓存")]
        public NotePrinter()
        {

        }
        public NotePrinter(StaticResource resCache)
        {
            // Kept for GetPrinter, which reads it only when it first builds the printer.
            this.StaticRes = resCache;
        }

        internal StaticResource StaticRes
        {
            get;

            set;
        }
    }
}
