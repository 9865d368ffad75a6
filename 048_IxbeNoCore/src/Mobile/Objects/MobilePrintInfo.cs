/*
 * Print request for one box: its number, the lines to print and how many copies.
 */
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Log;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    public class MobilePrintInfo
    {
        /// <summary>
        /// 盒号
        /// </summary>
        public string BoxNumber { get; set; }

        /// <summary>
        /// 打印内容
        /// </summary>
        public List<string> PrintContent { get; set; }

        /// <summary>
        /// 打印份数
        /// </summary>
        private int printCount = 1;
        /// <summary>
        /// Defaults to 1 through the backing field; any value is accepted, including zero or
        /// negative.
        /// </summary>
        public int PrintCount 
        {
            get { return printCount; }
            set { printCount = value; }
        }

    }
}
