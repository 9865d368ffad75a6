using Newtonsoft.Json;
namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// EXT10的常量定义
    /// </summary>
    public class ExtConst
    {
        /// <summary>
        /// 选项列表
        /// </summary>
        public const string ITEMS = "items";

        /// <summary>
        /// 名称,用于ListView
        /// </summary>
        public const string NAME = "name";

        /// <summary>
        /// 原始值
        /// </summary>
        public const string INPUT_VALUE = "inputValue";

        /// <summary>
        /// 行索引字段Key
        /// </summary>
        public const string GRID_INDEX_FIELD_KEY = "FIndex";

        /// <summary>
        /// 分录内码字段Key
        /// </summary>
        public const string GRID_ENTITY_FIELD_KEY = "FIDENTITYID";

        /// <summary>
        /// 行索引
        /// </summary>
        public const string ROW_INDEX = "row";

        /// <summary>
        /// 取范围的表达格式
        /// </summary>
        public const string VIEW_FROM_LIST = "fromList";

        /// <summary>
        /// 是否显示导航
        /// </summary>
        public const string SHOW_NAVIGATOR = "shownavibar";
        /// <summary>
        /// 导航条    第一页 
        /// </summary>
        public const string NAVIGATOR_FIRST = "first";

        /// <summary>
        /// 导航条    上一页
        /// </summary>
        public const string NAVIGATOR_PREV = "previous";

        /// <summary>
        /// 导航条    下一页
        /// </summary>
        public const string NAVIGATOR_NEXT = "next";

        /// <summary>
        /// 导航条    最后一页
        /// </summary>
        public const string NAVIGATOR_LAST = "last";

        /// <summary>
        /// 作为无权限的掩码
        /// </summary>
        public const string MASK_NO_PERMISSION = "***";

        /// <summary>
        /// 行不可显示
        /// </summary>
        public const string ENTRY_HIDE = "__Entry_Hide__";

        /// <summary>
        /// Key under which extra properties are sent to the front end.
        /// </summary>
        public const string EXT_PROPERTY = "extProps";
    }
}
