/*
 * Plain holder of three grid calculation parameters with no logic of its own. Until a caller
 * assigns them, the two ints stay 0 and the string stays null.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 表格的一些计算参数
    /// </summary>
    public class GridOption
    {
        /// <summary>
        /// Any int is accepted, including negative values; nothing here checks the range.
        /// </summary>
        public int StartRow
        {
            get;
            set;
        }

        /// <summary>
        /// Zero is not rejected, so any caller that divides by this must guard against it.
        /// </summary>
        public int PageRows
        {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public string IndexKey
        {
            get;
            set;
        }
    }
}
