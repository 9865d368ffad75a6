/*
 * Argument for a context-menu item click. The clicked bar item key and the selected-row data are
 * fixed by the constructor. Cancel, reset to false there, is the only value a handler can change,
 * to signal that the click should not proceed.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args {
    /// <summary>
    /// 右键菜单点击事件
    /// </summary>
    public class ContextMenuItemClickEventArgs : EventArgs {
        public ContextMenuItemClickEventArgs(string barItemKey, JSONArray datas) {
            this.BarItemKey = barItemKey;
            this.Datas = datas;
            this.Cancel = false;
        }

        /// <summary>
        /// 用户界面选择的行JSON数组，每行数据为格式{"pkValue":"0001Odxl+","BillNo":"RC00002"}
        /// </summary>
        public JSONArray Datas {
            get;
            private set;
        }

        /// <summary>
        /// 右键菜单按钮键
        /// </summary>
        public string BarItemKey {
            get;
            private set;
        }

        /// <summary>
        /// 是否取消执行
        /// </summary>
        public bool Cancel {
            get;
            set;
        }
    }
}
