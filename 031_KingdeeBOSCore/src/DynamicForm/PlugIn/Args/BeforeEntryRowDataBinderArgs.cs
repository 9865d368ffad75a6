/*
 * Arguments passed before an entry row's values are bound to its grid control. They carry the
 * row's data object, its index, the control, a BindValue array a handler may replace, a Cancel
 * flag and the event type. The shorter constructor chains to the longer one with
 * RaiseEventType.ClientUpdateView, so callers that give no type get that one.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DependencyRules;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 分录绑定值之前事件参数
    /// </summary>
    public class BeforeEntryRowDataBinderArgs
    {
        /// <summary>
        /// 控件所编辑的行数据
        /// </summary>
        public DynamicObject RowData
        {
            get; private set;
        }

        /// <summary>
        /// 控件编辑的行的行号。
        /// 单据头则行号则为0
        /// </summary>
        public int RowIndex
        {
            get; private set;
        }

        /// <summary>
        /// 要绑定当前数据的控件
        /// </summary>
        public EntryEntityAppearance Control
        {
            get; private set;
        }

        /// <summary>
        /// 可以修改界面绑定的值
        /// </summary>
        public JSONArray BindValue
        {
            get; set;
        }

        /// <summary>
        /// 是否取消绑定
        /// </summary>
        public bool Cancel
        {
            get; set;
        }

        public RaiseEventType EventType
        {
            get; set;
        }

        public BeforeEntryRowDataBinderArgs(EntryEntityAppearance ctl, int rowIndex, DynamicObject data) : this(ctl,rowIndex,data, RaiseEventType.ClientUpdateView)
        {           
        }

        public BeforeEntryRowDataBinderArgs(EntryEntityAppearance ctl, int rowIndex, DynamicObject data, RaiseEventType eventType)
        {
            this.RowData = data;
            this.RowIndex = rowIndex;
            this.Control = ctl;
            // Cancel is explicitly reset to false so binding goes ahead unless a handler sets it;
            // BindValue is left null for a handler to fill.
            this.Cancel = false;
            this.EventType = eventType;
        }
    }
}
