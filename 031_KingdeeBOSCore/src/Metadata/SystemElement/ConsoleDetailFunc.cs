using System;

namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    /// <summary>
    /// 用来作为控制台子功能的载体对象
    /// 与数据库中的ConsoleDetailFunc对象一一对应
    /// </summary>
    [Serializable]
    public class ConsoleDetailFunc
    {
        /// <summary>
        /// 子功能的id
        /// </summary>
        public string DetailFuncID { get; set; }
        /// <summary>
        /// 子功能所属的小模块的id
        /// </summary>
        public string SubFuncID { get; set; }
        /// <summary>
        /// 子功能的名称
        /// </summary>
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 子功能菜单的编码
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 子功能关联的业务对象类型的id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 子功能关联的最基础的业务对象的id
        /// </summary>
        public string FirstNonExtendObjectID { get; set; }
        /// <summary>
        /// 子功能关联的权限检测项的id
        /// </summary>
        public string PermissionItemId { get; set; }
        /// <summary>
        /// 子功能在小模块中的排序
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 业务子功能类型：
        /// 0录入1列表2简单账表3分页账表4树形账表
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// This class gives none of these text flags a default, so any flag that is never assigned
        /// stays null.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 业务子功能Html格式打开表单状态：
        /// 0不可见1可见默认为可见
        /// </summary>
        public string HtmlStatus { get; set; }

        /// <summary>
        /// 业务子功能Excel格式打开表单状态：
        /// 0不可见1可见默认为可见
        /// </summary>
        public string ExcelStatus { get; set; }
    }
}
