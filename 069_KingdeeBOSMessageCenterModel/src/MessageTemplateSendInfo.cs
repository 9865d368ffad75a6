/*
 * Describes template channel tabs and the controls in them, each carrying a check result. Both
 * constructors start with CheckState true, an empty CheckMsg and a non-null list, so an entry
 * reads as passed until a check sets it otherwise.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.MessageCenter.Model
{
    public class TemplateChannelEntry
    {
        public string TablKey { get; set; }
        public string TablName { get; set; }

        public bool CheckState { get; set; }
        public string CheckMsg { get; set; }
        /// <summary>
        /// Each item keeps its own CheckState; nothing here combines the item results into the
        /// tab's CheckState.
        /// </summary>
        public List<TemplateChannelItemEntry> TemplateChannelItemList { get; set; }

        public TemplateChannelEntry()
        {
            this.CheckState = true;
            this.CheckMsg = string.Empty;
            TemplateChannelItemList = new List<TemplateChannelItemEntry>();
        }

    }

    public class TemplateChannelItemEntry
    {
        public string ControlKey { get; set; }

        public string ControlName { get; set; }

        public string ControlContent { get; set; }
        public bool IsCheckNull { get; set; }

        public bool IsCheckLen { get; set; }

        public int ContentLen { get; set; }

        public bool IsCheckNetUrl { get; set; }

        public bool IsCheckEntry { get; set; }
        /// <summary>
        /// Created empty by the constructor, so it is never null on a new item.
        /// </summary>
        public List<string> CheckEntryFieldKeys { get; set; }

        /// <summary>
        /// 校验结果
        /// </summary>
        public bool CheckState { get; set; }

        /// <summary>
        /// 校验信息
        /// </summary>
        public string CheckMsg { get; set; }

        public TemplateChannelItemEntry()
        {
            this.CheckState = true;
            this.CheckMsg = string.Empty;
            this.CheckEntryFieldKeys = new List<string>();
        }
    }
}
