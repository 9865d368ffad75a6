using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 时间轴视图维度字段信息对象
    /// </summary>
    public class SFCTimeZoneField
    {
        /// <summary>
        /// 列标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 列宽
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 字段标识
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 字段ID
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// 字段Key值
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 字段属性Key值
        /// </summary>
        public string PropertyKey { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
    }
    /// <summary>
    /// 时间轴视图维度时间设备信息
    /// </summary>
    public class SFCTimeZoneSetting  
    {
        /// <summary>
        /// 时间长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 时间单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int Number { get; set; }
        
    }
}
