using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using System.Threading;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 单据赋值接口，负责单据中所有的赋值，数据清空，更改等一切单据容器为了重绘需要的数据改动
    /// </summary>
    public interface IDynamicFormState
    {
        /// <summary>
        /// 设置单据状态，使一些依赖单据状态的操作可以顺利进行
        /// </summary>
        /// <param name="businessInfo">单据类型</param>
        /// <param name="layoutInfo">单据布局信息</param>
        void SetContext(BusinessInfo businessInfo, LayoutInfo layoutInfo);

        /// <summary>
        /// 按指定类型设置单据布局，对于同一份单据界面，不同的状态下界面上显示的字段不同，使用此方法可以在单据数据容器中显示各个不同
        /// 的布局信息
        /// </summary>
        /// <param name="dictLayoutInfo">另一份布局信息</param>
        void SetFlexLayout(Dictionary<string, LayoutInfo> dictLayoutInfo);

        #region 控件操作

        /// <summary>
        /// 获取控件属性值
        /// </summary>
        /// <param name="ctlName">控件名称</param>
        /// <param name="row">行索引</param>
        /// <param name="propertyName">控件属性名称</param>
        object GetControlProperty(string ctlName, int row, string propertyName);

        /// <summary>
        /// 设置控件属性
        /// </summary>
        /// <param name="ctlName">控件名称</param>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">属性值</param>
        void SetControlProperty(string ctlName, string propertyName, object value);

        /// <summary>
        /// 设置控件属性
        /// </summary>
        /// <param name="ctlName">控件名称</param>
        /// <param name="row">行索引</param>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">属性值</param>
        void SetControlProperty(string ctlName, int row, string propertyName, object value);

        /// <summary>
        /// 添加一个动作，该动作主要完成GUI界面上发生变化的操作
        /// </summary>
        /// <param name="actionName">动作名称</param>
        /// <param name="param">动作参数</param>
        void AddAction(string actionName, object param);

        /// <summary>
        /// 添加一个动作，该动作主要完成GUI界面上发生变化的操作
        /// </summary>
        /// <param name="actionName">动作名称</param>
        /// <param name="param">动作参数</param>
        /// <param name="callbackid">回调id</param>
        void AddAction(string actionName, object param, string callbackid);

        /// <summary>
        /// 获得所有的动作值
        /// </summary>
        /// <returns>返回含有所有动作值的JSON对象</returns>
        JSONArray GetActions();
        /// <summary>
        /// 获得所有的动作值
        /// </summary>
        /// <returns>返回含有所有动作值的JSON对象</returns>
        JSONArray GetActions(AutoResetEvent are);

        /// <summary>
        /// 设置控件可见属性
        /// </summary>
        /// <param name="key">控件标识</param>
        /// <param name="value">true为可见，false为不可见</param>
        void SetVisible(string key, bool value);

        /// <summary>
        /// 动态控制控件是否可用
        /// </summary>
        /// <param name="key">控件的key</param>
        /// <param name="value">控件的值</param>
        void SetEnabled(string key, bool value);

        /// <summary>
        /// 动态控制分录每行的某控件是否可用
        /// </summary>
        /// <param name="key">控件的key</param>
        /// <param name="value">控件的值</param>
        void SetEnabled(string key, int row, bool value);

        /// <summary>
        /// 添加工具条菜单item项
        /// </summary>
        /// <param name="parentKey">item的父键值，是工具条上某个菜单的键值，为空则为工具条，不为空则为菜单</param>
        /// <param name="item">item对象</param>
        /// <param name="position">item的插入位置, 默认为null(插入到末尾), -1：插入到头部，0：插入到其开始位置，1：插入到其结尾位置</param>
        void AddMenuBarItem(string parentKey, BarItem item, string position = null);

        /// <summary>
        /// 删除菜单，根据parentkey查找菜单，然后删除菜单中的子项，这些子项的key通过keys传入
        /// </summary>
        /// <param name="parentKey">工具条菜单key</param>
        /// <param name="keys">要删除的菜单项的key列表</param>
        void RemoveMenuBarItems(string parentKey, List<string> keys);

        /// <summary>
        /// 设置工具条菜单项属性
        /// </summary>
        /// <param name="parentKey">工具条菜单项key</param>
        /// <param name="barItemName">工具条菜单项的名称</param>
        /// <param name="propName">属性名称</param>
        /// <param name="value">属性值</param>
        void SetBarItemProperty(string parentKey, string barItemName, string propName, object value);

        /// <summary>
        /// 设置工具条菜单项属性
        /// </summary>
        /// <param name="parentKey">工具条菜单项key</param>
        /// <param name="propertys">属性组</param>
        void SetBarItemPropertys(string parentKey, Kingdee.BOS.JSON.JSONArray propertys);

        #endregion

        #region 分录状态

        /// <summary>
        /// 获取鼠标焦点行的索引
        /// </summary>
        /// <param name="entityKey">分录的key</param>
        /// <returns> 行索引 </returns>
        int GetFocusRowIndex(string entityKey);

        /// <summary>
        /// 是否自动切换焦点行
        /// </summary>
        bool NewRowAutoFocus { get; set; }

        /// <summary>
        /// 获取选择删除行
        /// </summary>
        int[] GetSelectedRows(string entityKey);

        /// <summary>
        /// 获取鼠标焦点的焦点字段的key
        /// </summary>
        /// <param name="entityKey">所属的分录的key</param>
        /// <returns></returns>
        string GetFocusField(string entityKey);

        /// <summary>
        /// 清空选择行
        /// </summary>
        void ClearSelectedRows();

        /// <summary>
        /// 添加分录选择行
        /// </summary>
        /// <param name="entryKey">分录key</param>
        /// <param name="selectEntry">选择的行</param>
        void AddSelectedRows(string entryKey, object selectEntry);

        #endregion

        #region 反射操作顶级控件

        /// <summary>
        /// 获取工具条菜单项的属性
        /// </summary>
        /// <param name="parentKey">父键值，如果父项为工具条，则为空或者不填，如果父项为菜单，则为菜单的Key</param>
        /// <param name="barName">BarItem的名字</param>
        /// <param name="propertyName">属性名称</param>
        /// <returns>属性值</returns>
        object GetBarItemProperty(string parentKey, string barName, string propertyName);

        #endregion

        #region 控件基础API

        /// <summary>
        /// 根据外观属性设置控件属性
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">属性值</param>
        void SetControlProperty(Appearance controlAppearance, string propertyName, object value);

        /// <summary>
        /// 根据外观属性设置控件属性
        /// </summary>
        /// <param name="ap">控件外观</param>
        /// <param name="row">行索引</param>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">属性值</param>
        void SetControlProperty(Appearance ap, int row, string propertyName, object value);

        /// <summary>
        /// 根据外观属性设置控件属性
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="bindValue">属性列表,属性为数Key-Value值对象,属性值为Value属性值</param>
        /// <param name="row">行索引</param>
        void SetControlPropertys(ControlAppearance controlAppearance, int row, Kingdee.BOS.JSON.JSONObject bindValue);

        /// <summary>
        /// 调用控件方法
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="methodName">方法名</param>
        /// <param name="parameters">参数列表</param>
        void InvokeControlMethod(ControlAppearance controlAppearance, string methodName, params object[] parameters);

        /// <summary>
        /// 移除客户端方法调用
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="methodName">方法名</param>
        void RemoveInvokeControlMethod(ControlAppearance controlAppearance, string methodName);
        /// <summary>
        /// 移除客户端方法调用
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="methodName">方法名</param>
        void RemoveInvokeControlPreMethod(ControlAppearance controlAppearance, string methodName);
        /// <summary>
        /// 移除客户端方法调用
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="methodName">方法名</param>
        void RemoveInvokeControlAftMethod(ControlAppearance controlAppearance, string methodName);

        /// <summary>
        /// 设置控件焦点
        /// </summary>
        /// <param name="para">焦点设置参数，{control:控件key,row:行索引,validate:是否校验控件(布尔类型)}</param>
        void SetFocus(JSONObject para);

        /// <summary>
        /// 设置数值类型控件的精度
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="row">行索引</param>
        /// <param name="precision">精度</param>
        void SetDecimalPrecision(string key, int row, short precision);

        /// <summary>
        /// 设置数值类型控件的精度
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="precision">精度</param>
        void SetDecimalPrecision(string key, short precision);

        /// <summary>
        /// 预处理调用客户端方法
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="methodName">方法名</param>
        /// <param name="parameters">参数集合</param>
        void PreInvokeControlMethod(ControlAppearance controlAppearance, string methodName, params object[] parameters);

        /// <summary>
        /// 后置处理调用客户端方法
        /// </summary>
        /// <param name="controlAppearance">控件外观</param>
        /// <param name="methodName">方法名</param>
        /// <param name="parameters">参数集合</param>
        void AftInvokeControlMethod(ControlAppearance controlAppearance, string methodName, params object[] parameters);
        #endregion

        /// <summary>
        /// Queues a client action that appends the given row data to the end of the entry grid
        /// described by entryAppearance; rowData carries one JSON array of row values and the model
        /// is not touched here.
        /// </summary>
        void AppendRow(EntityAppearance entryAppearance, JSONArray rowData);

        /// <summary>
        /// Queues a client action that inserts rowData at index Row in the entry grid, shifting
        /// later client rows down; the model rows must be inserted separately to keep the two in
        /// step.
        /// </summary>
        void InsertRow(EntityAppearance entryAppearance, int Row, JSONArray rowData);

        /// <summary>
        /// Queues a client action that overwrites the cells of the existing client row at index Row
        /// with rowData; Row must already exist on the client.
        /// </summary>
        void UpdateEntryRowData(EntityAppearance entryAppearance, int Row, JSONArray rowData);

        /// <summary>
        /// Queues a client action that removes the client row at the given index from the entry
        /// grid; rows after it move up by one on the client.
        /// </summary>
        void RemoveAt(EntityAppearance entryAppearance, int row);

        /// <summary>
        /// 清空客户端分录状态
        /// </summary>
        /// <param name="key">分录key</param>
        void ClearEntrySate(string key);

        /// <summary>
        /// Sets which rows of the entry take part in the client-side summary; rows is passed as a
        /// string, so its format is whatever the client parser expects.
        /// </summary>
        void SetEntrySumDataFilter(string entryKey, string rows);

        /// <summary>
        /// Queues a refresh of the summary data for each listed entry entity, so totals on the
        /// client follow the current model values after rows were changed.
        /// </summary>
        void UpdateEntrySumData(List<Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity> entities);
    }
}
