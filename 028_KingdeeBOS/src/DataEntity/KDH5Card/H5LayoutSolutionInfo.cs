using System;

namespace Kingdee.BOS.DataEntity.KDH5Card
{
    /// <summary>
    /// H5首面单据布局方案
    /// </summary>
    public class H5LayoutSolution
    {
        /// <summary>
        /// 方案分录ID
        /// </summary>
        public long SoultionID { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string WorkName { get; set; }
        /// <summary>
        /// 方案名称多语言
        /// </summary>
        public LocaleValue WorkNames { get; set; }
        /// <summary>
        /// 是否使用
        /// </summary>
        public bool IsDefaultLayout { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyTime { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string BillStatus { get; set; }
        /// <summary>
        ///  禁用状态
        /// </summary>
        public bool ForbidStatus { get; set; }
        /// <summary>
        ///  DynamicObjct动态对象类型
        /// </summary>
        public object DynamicObjct { get; set; }
        /// <summary>
        /// 是否新建方案首个界面
        /// </summary>
        public bool IsFirstDefalut { get; set; }
        /// <summary>
        /// 是否创建方案时复制自其他方案
        /// </summary>
        public bool IsFromCopy { get; set; }
        /// <summary>
        /// 是否存在标准控制台（BOS单据FormId内部转换，业务单据客户端传进来）
        /// true: 标准控制台, false: 非标准控制台
        /// </summary>
        public bool IsStdConsole { get; set; }
        /// <summary>
        /// 标准控制台导航树节点标识
        /// </summary>
        public string StdNodeId { get; set; }
        /// <summary>
        /// 标准控制台单据类型标识
        /// </summary>
        public string StdConsoleFormId { get; set; }
        /// <summary>
        /// 标准控制台权限标识
        /// </summary>
        public string PermissionId { get; set; }
        /// <summary>
        /// 是否显示过标准控制台引导界面
        /// </summary>
        public bool IsShowedGuideStdConsole { get; set; }
        /// <summary>
        /// 卡片是否自动对齐
        /// </summary>
        public bool IsAutoCardAlign { get; set; }
        /// <summary>
        /// 是否预设方案
        /// </summary>
        public bool IsSysPreset { get; set; }
        /// <summary>
        /// 创建人ID，用于验证是否是内置的方案
        /// </summary>
        public long CreateUserId { get; set; }
        /// <summary>
        /// 是否是以创建时候进行特殊配置，比如默认卡片预置布局数据
        /// </summary>
        public bool IsFromAllocation { get; set; }
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 标识当前方案中的标准控制台至GUI查看（默认测试账套）
        /// </summary>
        public bool IsStdConsoleToGUI { get; set; }
        /// <summary>
        /// 是否标准控制台的权限
        /// </summary>
        public bool IsStdPermissionPassed { get; set; }
        /// <summary>
        /// 权限身份ID
        /// </summary>
        public string PowerObjectId { get; set; }
    }
    /// <summary>
    /// H5首面单据布局方案卡片配置明细信息
    /// </summary>
    public class H5LayoutCadDetail
    {
        /// <summary>
        /// 构造
        /// </summary>
        public H5LayoutCadDetail()
        {
            // Objects built through this constructor, including by serializers that call it, start
            // visible on the console. Every other flag starts false.
            VisibleToConsle = true;
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        public long SoultionID { get; set; }
        /// <summary>
        /// 方案内部卡片分录ID
        /// </summary>
        public long DetailEntryID { get; set; }
        /// <summary>
        /// 卡片ID
        /// </summary>
        public long CardId { get; set; }
        /// <summary>
        /// 布局栏数
        /// </summary>
        public int LayoutColumns { get; set; }
        /// <summary>
        /// 当前栏位索引
        /// </summary>
        public int ColumnIndex { get; set; }
        /// <summary>
        /// 本栏排序
        /// </summary>
        public int ColumnOrder { get; set; }
        /// <summary>
        /// 卡片类型ID
        /// </summary>
        public long CardTypeID { get; set; }
        /// <summary>
        /// 卡片类型DynamicObject
        /// </summary>
        public object CardTypeDynamicObjct { get; set; }
        /// <summary>
        /// 卡片插入的行数据DynamicObject
        /// </summary>
        public object DetailDynamicObjct { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDeleteCard { get; set; }
        /// <summary>
        /// 是否新增
        /// </summary>
        public bool IsAddCard { get; set; }
        /// <summary>
        /// 标识卡片是否运行重复添加[DynamicList是一个list，一个栏最多添加5个]
        /// </summary>
        public bool IsAllowRepeat { get; set; }
        /// <summary>
        /// 标识卡片是否在控制台上面展示
        /// </summary>
        public bool VisibleToConsle { get; set; }
        /// <summary>
        /// 卡片当前栏位宽度占比总和（ H5前端可用宽-导航+DIV外边框，最终的百分比= （H5前端可用宽-导航+DIV外边框）*百分比）
        /// </summary>
        public int ColumnColsSum { get; set; }

        /// <summary>
        /// 卡片的宽度占比总和（ H5前端可用宽-导航+DIV外边框，最终的百分比= （H5前端可用宽-导航+DIV外边框）*百分比）
        /// </summary>
        public int CardColsSum { get; set; }
        /// <summary>
        /// 卡片高度
        /// </summary>
        public int CardFuildHeight { get; set; }
    }


    /// <summary>
    /// H5布局发生变化的实体
    /// </summary>
    public class H5LayOutChangEnity
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 布局key，参考模型H5LayoutOption定义 +$layout
        /// </summary>
        public string LayoutKey { get; set; }
        /// <summary>
        /// 发生变化的操作的key，参考模型H5LayoutOption定义
        /// </summary>
        public string Key { get; set; }

    }
}
