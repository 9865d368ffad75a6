using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 控件界面绑定前事件参数
    /// </summary>
    public class BeforeControlDataBinder
    {
        /// <summary>
        /// 控件所编辑的行数据
        /// </summary>
        public DynamicObject RowData
        {
            // RowData is null for the header. The read-only properties are fixed at construction;
            // only BindValue may be replaced by handlers.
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
        public ControlAppearance Control
        {
            get; private set;
        }

        /// <summary>
        /// 可以修改界面绑定的值
        /// </summary>
        public JSONObject BindValue
        {
            get; set;
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="rowIndex"></param>
        /// <param name="data"></param>
        public BeforeControlDataBinder(ControlAppearance ctl, int rowIndex, DynamicObject data)
        {
            // BindValue stays null unless a handler supplies one.
            this.RowData = data;
            this.RowIndex = rowIndex;
            this.Control = ctl;
        }
    }
}
