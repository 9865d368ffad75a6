using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.Mobile
{
    /// <summary>
    /// Filter for a traceability query. Each list narrows by organization, material, lot or serial,
    /// and TraceType sets the trace direction. The lists are not created here, so a caller that
    /// never assigns one leaves it null.
    /// </summary>
    public class TraceCondition
    {
        /// <summary>
        /// 组织ID
        /// </summary>
        public List<long> OrgIds { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public List<long> MaterialIds { get; set; }
        /// <summary>
        /// 上一个点
        /// </summary>
        public long MsterId { get; set; }
        /// <summary>
        /// 追溯类型
        /// </summary>
        public Enu_QT_TraceType TraceType { get; set; }
        /// <summary>
        /// 批号ID
        /// </summary>
        public List<long> LotIds { get; set; }
        /// <summary>
        /// Serial number IDs used in the same way as LotIds. The list is not created here, so it
        /// stays null until assigned.
        /// </summary>
        public List<long> SerialIds { get; set; }
    }

   /// <summary>
   /// Tells a trace query which form to read and which field keys on that form carry the material,
   /// organization, lot and serial filters.
   /// </summary>
   public class TraceQueryParameter
   {
        public TraceQueryParameter()
        {
            // ResultParameter is created here so callers can set result column names straight away
            // without a null check.
            this.ResultParameter = new TraceResultParameter();
        }
        /// <summary>
        /// 单据表单标识
        /// </summary>
        public string BillFormKey { get; set; }
        /// <summary>
        /// 物料过滤字段标识
        /// </summary>
        public string Filter_MaterialKey { get; set; }
        /// <summary>
        /// 组织（车间）过滤字段标识
        /// </summary>
        public string Filter_OrgKey { get; set; }
        /// <summary>
        /// 批号过滤字段标识
        /// </summary>
        public string Filter_LotKey { get; set; }
        /// <summary>
        /// 序列号过滤字段标识
        /// </summary>
        public string Filter_SerialKey { get; set; }
        /// <summary>
        /// 返回结果参数定义
        /// </summary>
        public TraceResultParameter ResultParameter { get; set; }
    }

    /// <summary>
    /// One row of trace output. FID and FEntryId are strings and Date is text, so callers must
    /// parse them if they need typed values.
    /// </summary>
    public class TraceResult
    {
        /// <summary>
        /// 单据表单标识
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 组织（车间）主键
        /// </summary>
        public long OrgOrWorkShopId { get; set; }
        /// <summary>
        /// 组织（车间）名称
        /// </summary>
        public string OrgOrWorkShopName { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        public String Date { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public Decimal Qty { get; set; }
        /// <summary>
        /// 辅助单位主键
        /// </summary>
        public long UnitId { get; set; }
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 单据分录内码
        /// </summary>
        public string FEntryId { get; set; }
    }

    /// <summary>
    /// Holds the column names used to map query columns onto TraceResult fields.
    /// </summary>
    public class TraceResultParameter
    {
        public TraceResultParameter()
        {
            // Only MainWordNameCol gets a default name. Every other column name stays null until
            // the caller sets it.
            MainWordNameCol = "MainWordNameCol";
        }
        /// <summary>
        /// 单据标识
        /// </summary>
        public String FormIdCol { get; set; }
        /// <summary>
        /// 关联单据ID
        /// </summary>
        public String MainWordIdCol { get; set; }
        /// <summary>
        /// 关联单据名称
        /// </summary>
        public String MainWordNameCol { get; set; }
        /// <summary>
        /// 关联单据类型
        /// </summary>
        public string MainWordType { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public String DateCol { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public String QtyCol { get; set; }
        /// <summary>
        /// 辅助单位
        /// </summary>
        public String UnitCol { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string FidCol { get; set; }
        /// <summary>
        /// 分录主键
        /// </summary>
        public string EntryIdCol { get; set; }
    }

    /// <summary>
    /// 用户数据
    /// </summary>
    public class UserDataMapping
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 用户信息
        /// </summary>
        public DynamicObject UserMessage { get; set; }
    }

}
