using System;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 筛选常量
    /// </summary>
    public enum ConstantsEnum
    {
        /// <summary>
        /// These numbers are saved in filter schemes, so never renumber them.
        /// </summary>
        ISNULL = 0,
        NOTISNULL = 1,
        CURRENTUSERGROUP = 2,
        CURRENTUSER = 3,
        YESTERDAY = 4,
        TODAY = 5,
        TOMORROW = 6,
        LASTWEEK = 7,
        THISWEEK = 8,
        NEXTWEEK = 9,
        LASTMONTH = 10,
        THISMONTH = 11,
        NEXTMONTH = 12,
        TODAYBEFORE = 13,
        TODAYAFTER = 14,
        MYEMPLOYEE = 15,
        MYDEPARTMENT = 16,
        LESSTHANOREQUALTODAY = 17,
        MORETHANOREQUALTODAY = 18,
        CURRENTORG = 19,
        TODAYIN = 20,
        /// <summary>
        /// The DAYS constants take a number of days from the filter value, relative to today.
        /// </summary>
        TODAYBEFOREDAYSBEFORE = 21,
        TODAYAFTERDAYSAFTER = 22,
        MORETHANTODAY = 23,
        LESSTHANTODAY = 24,
        DAYBEFORETODAY = 25,
        TODAYBEFOREDAYSAFTER = 26,
        TODAYAFTERDAYSBEFORE = 27
    }
    /// <summary>
    /// Same values as the chart scheme enum; 3 means default and open directly.
    /// </summary>
    public enum DefualtSchemeEnum
    {
        NOT_DEFAULT = 0,
        IS_DEFAULT = 1,
        DEFAULT_AND_ENTER = 3,
        Default = IS_DEFAULT,
        /// <summary>是（同IS_DEFAULT）</summary>
        YES = IS_DEFAULT,
        // Named by 053's callers; the next free numbers, chosen without evidence.
        SuperDefault = 4,
        SYSDefaultScheme = 5,
        DefualtSchemeUsable = 6
    }
    /// <summary>
    /// 列类型
    /// </summary>
    public enum Enu_ColType
    {
        /// <summary>
        /// 日期
        /// </summary>
        DATE=0,
        /// <summary>
        /// 数量
        /// </summary>
        QTY=2,
        /// <summary>
        /// 单价
        /// </summary>
        PRICE=4,
        /// <summary>
        /// 金额
        /// </summary>
        AMOUNT=6,
        /// <summary>
        /// 整型
        /// </summary>
        INT=10,
        /// <summary>
        /// 浮点
        /// </summary>
        FLOAT=9,
        /// <summary>
        /// 字符
        /// </summary>
        STRING=500,
        /// <summary>
        /// 逻辑
        /// </summary>
        BOOLEAN=501,
        /// <summary>
        /// 日期时间
        /// </summary>
        DATETIME=502,
        /// <summary>
        /// 数字
        /// </summary>
        NUMERIC=503,
        /// <summary>
        /// Values match column type codes and are not in order; keep them as they are.
        /// </summary>
        UINT=998
    }
    /// <summary>
    /// 筛选-控件类型
    /// </summary>
    public enum Enu_FieldInputCtlType
    {
        /// <summary>
        /// 日期
        /// </summary>
        Enu_ContrlType_Date = 0,
        /// <summary>
        /// 字符串
        /// </summary>
        Enu_ContrlType_Edit = 1,
        /// <summary>
        /// 浮点
        /// </summary>
        Enu_ContrlType_Float = 2,
        /// <summary>
        /// 整形
        /// </summary>
        Enu_ContrlType_Integer = 3,
        /// <summary>
        /// 对错
        /// </summary>
        Enu_ContrlType_CheckBox = 4,
        /// <summary>
        /// 单选
        /// </summary>
        Enu_ContrlType_ComboBox = 8,
        /// <summary>
        /// 时间
        /// </summary>
        Enu_ContrlType_DateTime = 502,
        /// <summary>
        /// 文件类型
        /// </summary>
        Enu_ContrlType_File = 898,
        /// <summary>
        /// 字体
        /// </summary>
        Enu_ContrlType_Font = 899,
        /// <summary>
        /// 颜色
        /// </summary>
        Enu_ContrlType_Color = 900,
        /// <summary>
        /// Control type codes are saved, so new ones need numbers that are not yet used.
        /// </summary>
        Enu_ContrlType_ButtonText = 901
    }
    /// <summary>
    /// 从服务器获取字段数据的SQL
    /// </summary>
    public enum Enu_FilterDataSouceType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 表
        /// </summary>
        SQL,
        /// <summary>
        /// 请求服务器方法获取
        /// </summary>
        Maybe,
        /// <summary>
        /// 查询基础资料
        /// </summary>
        LookUpList,
        /// <summary>
        /// The data comes from SQL that is built when the query runs, not from a fixed table.
        /// </summary>
        DynamicSQL
    }
    /// <summary>
    /// 字符的排序
    /// </summary>
    public enum Enu_SortType
    {
        /// <summary>
        /// 正序
        /// </summary>
        ASC,
        /// <summary>
        /// 倒序
        /// </summary>
        DESC,
        Ascending = 2,
        Descending = 3
    }
    /// <summary>
    /// SQL：后台使用SQL ；Python ：后台需要Python解释器来构建Filter表达式
    /// </summary>
    public enum FilterExpressionBuildType
    {
        /// <summary>
        /// Python expressions are built by an interpreter on the server; SQL is used as it is.
        /// </summary>
        SQL,
        Python,
        /// <summary>页签文本. 2 is the next free number, chosen without evidence.</summary>
        GDTabText = 2
    }
    /// <summary>
    /// 筛选方案-委托事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FilterFieldListChangeHandler(object sender, System.EventArgs e);
    /// <summary>
    /// 筛选方案-委托事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FilterFieldRowsChangeHandler(object sender, System.EventArgs e);
    /// <summary>
    /// 筛选对象类型
    /// </summary>
    public enum FilterObjectType
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// 通用筛选面板
        /// </summary>
        FCustomFilterPanel,
        /// <summary>
        /// 筛选面板
        /// </summary>
        FFilterPanel,
        /// <summary>
        /// 排序面板
        /// </summary>
        FSortPanel,
        /// <summary>
        /// 汇总面板
        /// </summary>
        FGroupPanel,
        /// <summary>
        /// 合计面板
        /// </summary>
        FSummaryPanel,
        /// <summary>
        /// 显示列面板
        /// </summary>
        FVisiblePanel,
        /// <summary>
        /// EntityList监测
        /// </summary>
        FEntityPanel,
        /// <summary>
        /// 隔离组织
        /// </summary>
        FIsolatationOrg,
        /// <summary>
        /// 隔离组织多选
        /// </summary>
        FIsolatationOrgList

    }
    /// <summary>
    /// Raised when a filter row's value changes.
    /// </summary>
    public delegate void FilterRowValueChangeHandler( object sender, FilterRowValueChangeEventArgs e );
    /// <summary>
    /// Raised when a filter row switches to a different field.
    /// </summary>
    public delegate void FilterRowsFieldChangeHandler(object sender, FilterRowFieldChangeEventArgs e);
    /// <summary>
    /// 逻辑运算符
    /// </summary>
    public enum LogicOperate
    {
        /// <summary>
        /// 与 运算
        /// </summary>
        AND,
        /// <summary>
        /// 或 运算
        /// </summary>
        OR,
        /// <summary>同AND</summary>
        And = AND,
        /// <summary>无. 2 is the next free number, chosen without evidence.</summary>
        None = 2
    }
    /// <summary>
    /// 排序方案-委托事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SortFieldListChangeHandler(object sender, System.EventArgs e);
    /// <summary>
    /// 合计方案-委托事件处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SummaryFieldListChangeHandler(object sender, System.EventArgs e);
}
