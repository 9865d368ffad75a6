using System;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// Ties an exception message row to the relation it was raised for. SingleKey is used to match
    /// messages back to that relation.
    /// </summary>
    public class MrpExceptionContext
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MrpExceptionContext() { }

        /// <summary>
        /// 预留关联明细内码（与预留关联明细一一对应）
        /// </summary>
        public String RelationEntryId { get; set; }

        /// <summary>
        /// 关系对象内码（当冲突分组为冲抵展貌关系时，需求对象内码为：预留关联内码；供应对象内码为：预留关联明细内码）
        /// </summary>
        public String RelationInterId { get; set; }

        /// <summary>
        /// 关系对象单据标识
        /// </summary>
        public String RelationFormId { get; set; }

        /// <summary>
        /// 冲突分组
        /// </summary>
        public PLN_MrpException.MrpExceptionGroup ExceptionGroup { get; set; }

        /// <summary>
        /// 当前行异动消息行
        /// </summary>
        public DynamicObject ExceptionRow { get; set; }

        /// <summary>
        /// 计算规划日期依赖的上下文
        /// </summary>
        public DateTime? AdjToDateTime { get; set; }

        /// <summary>
        /// 获取异动消息依赖的key
        /// </summary>
        public string SingleKey
        {
            get
            {
                // The group is formatted as its numeric value, not its name. The key stays stable
                // only while the enum values stay the same.
                return BuildExceptionKey(this.RelationFormId, this.RelationInterId, this.RelationEntryId, this.ExceptionGroup.ToString("D"));
            }
        }

        /// <summary>
        /// 构建异动key，将单据，关系的关键字段组合用于异动消息的匹配
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="interId"></param>
        /// <param name="entryId"></param>
        /// <param name="exceptionGroup"></param>
        /// <returns></returns>
        public static String BuildExceptionKey(string formId, String interId, String entryId, string exceptionGroup)
        {
            // Parts are joined with underscores, for example "PLN_PLANORDER_1001_2001_3". A null
            // part becomes an empty segment, and an underscore inside a part can make two
            // different inputs produce the same key.
            return string.Format("{0}_{1}_{2}_{3}", formId, interId, entryId, exceptionGroup);
        }
    }
}
