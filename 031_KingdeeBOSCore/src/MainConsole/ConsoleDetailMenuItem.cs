using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台主控台前端菜单项
    /// </summary>
    public class ConsoleDetailMenuItem
    {
        #region 菜单详细信息
        /// <summary>
        /// 功能详情ID
        /// </summary>
        public string FuncDetailId { get; set; }

        /// <summary>
        /// 向扩展插件传递的自定义字符参数
        /// </summary>
        public string CustomParams
        {
            // Raw parameter text handed to extension plugins; the proxy passes on
            // CustomParamDicts, not this string.
            get;
            set;
        }

        /// <summary>
        /// 操作参数字符串，约定格式{(formkey:菜单节点标识,operkey:操作标识)}
        /// </summary>
        public string Param
        {
            // Expected format is {(formkey:menu node key,operkey:operation key)}.
            get;
            set;
        }

        /// <summary>
        /// 菜单扩展参数字符串，约定格式{formfeature:特性名}
        /// </summary>
        public string ExtendParam
        {
            // Expected format is {formfeature:feature name}.
            get;
            set;
        }

        /// <summary>
        /// 权限项ID
        /// </summary>
        public string PermissionItemId { get; set; }

        /// <summary>
        /// 功能详情所属业务类别
        /// </summary>
        public string SubSystemId { get; set; }

        /// <summary>
        /// 功能详情名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 菜单编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 所属子系统编码
        /// </summary>
        public string SubSysNumber { get; set; }

        /// <summary>
        /// 对象业务种类
        /// </summary>
        public string ModelTypeId { get; set; }

        /// <summary>
        /// 功能详情对应功能列表的父单据类型
        /// </summary>
        public string TopClassId { get; set; }

        /// <summary>
        /// 功能详情对应单据类型Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 功能详情对应基础资料类型Id
        /// </summary>
        public string OjbectTypeId { get; set; }

        /// <summary>
        /// 功能详情对权限控制对应的对象类型Id
        /// </summary>
        public string AuthPMObjectTypeId { get; set; }

        /// <summary>
        /// 是否扩展菜单
        /// </summary>
        public bool IsExtend { get; set; }

        /// <summary>
        /// 菜单单击插件Id
        /// </summary>
        public string ClickPluginId { get; set; }

        /// <summary>
        /// 向扩展插件传递的自定义字符参数字典，key:参数名,value:参数值
        /// </summary>
        public Dictionary<string, string> CustomParamDicts { get; set; }

        /// <summary>
        /// 自定义参数字典key:参数名,value:参数值
        /// </summary>
        public Dictionary<string, string> ParamDicts { get; set; }

        /// <summary>
        /// 自定义参数字典key:特性名,value:特性值
        /// </summary>
        public Dictionary<string, string> ExtendParamDicts{ get; set; }

        #endregion
    }
}
