using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 常规列表插件接口
    /// </summary>
    public interface IListView : IDynamicFormView
    {
        /// <summary>
        /// 单据业务对象
        /// </summary>
        BusinessInfo BillBusinessInfo { get; }

        /// <summary>
        /// 布局信息
        /// </summary>
        LayoutInfo BillLayoutInfo { get; }


        /// <summary>
        /// 视图用到的模型
        /// </summary>
        IListModel Model { get; }

        /// <summary>
        /// 列表打开参数
        /// </summary>
        ListOpenParameter OpenParameter { get; }

        /// <summary>
        /// 可设置自定义的行颜色
        /// </summary>
        /// <param name="row">序号</param>
        /// <param name="color">颜色:rgb(0,0,0)</param>
        void SetRowFontColor(int row, string color);

        /// <summary>
        /// 获取列表选中行，返回ListSelectedRowCollection
        /// </summary>
        ListSelectedRowCollection SelectedRowsInfo { get; }

        /// <summary>
        /// 获取当前选中行，返回ListSelectedRow
        /// 列表插件调用菜单方法时可以获取当前行的行信息
        /// 返回的值的内容与Args一致，为了设计更科学，增加此属性；
        /// </summary>
        ListSelectedRow CurrentSelectedRowInfo { get; }

        /// <summary>
        /// 获取选中当前页码的行的信息
        /// </summary>
        ListSelectedRowCollection CurrentPageRowsInfo { get; }

        /// <summary>
        /// 获取可以处理的列表行，CurrentSelectedRowInfo + SelectedRowsInfo
        /// </summary>
        ListSelectedRowCollection CanDealWithRows { get; }

        /// <summary>
        /// 列表链接行信息
        /// </summary>
        ListSelectedRow CurrentLinkRow { get; }

        /// <summary>
        /// 根据当前列表标识和值转化为要显示值
        /// </summary>
        /// <param name="header">列标识</param>
        /// <param name="value">列值</param>
        string FormatCellValue(ListHeader header, IDataRow dr, object value);

        /// <summary>
        /// 刷新ListSelectedRowCollection中与当前页对应的行的操作情况
        /// </summary>
        void RefreshSelectRows(ListSelectedRowCollection rows);

        /// <summary>
        /// 从列表中移除rows指定的行
        /// </summary>
        void RemoveSelectRows(ListSelectedRowCollection rows);

        /// <summary>
        /// 为单据插入行
        /// </summary>
        void InsertRows(ListSelectedRow row, object[] primaryKeys, bool before);
    }
}
