/*
 * Holds the inputs of an in/out stock sequence run: compute id, accounting system, organisation
 * and policy ids, a date range, a field config key, plug-ins and a save flag. The file also
 * defines NumberName, a serializable number and name pair. The OutInSeqParam constructor creates
 * an empty plug-in list, an empty business org list and a new OperateOption, sets FieldConfigKey
 * to an empty string and turns saving off, so a new instance can be filled and passed on without
 * null checks on those members.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.PlugIn;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 出入库顺序参数
    /// </summary>
    public class OutInSeqParam
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public OutInSeqParam()
        {
            IsSaveDb = false;
            Option = OperateOption.Create();
            PlugIns = new List<AbstractOutInStockSeqPlugIn>();
            BizOrgIds = new List<long>();
            // Set to an empty string rather than null, so comparisons and concatenation on the key
            // work before one is assigned.
            FieldConfigKey = string.Empty;            
		}        

        /// <summary>
        /// 计算ID
        /// </summary>
        public string ComputeId
        {
            get;
            set;
        }

        /// <summary>
        /// 核算体系ID。
        /// </summary>
        public long AcctgSystemId
        {
            get;
            set;
        }

        /// <summary>
        /// 核算组织ID。
        /// </summary>
        public long AcctgOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 多业务组织
        /// </summary>
        public List<long> BizOrgIds
        {
            get;
            set;
        }

        /// <summary>
        /// 会计政策ID。
        /// </summary>
        public long AcctgPolicyId
        {
            get;
            set;
        }

        /// <summary>
        /// 开始日期。
        /// </summary>
        public DateTime StartDate
        {
            get;
            set;
        }

        /// <summary>
        /// 结束日期。
        /// </summary>
        public DateTime EndDate
        {
            // Nothing in this class relates EndDate to StartDate; both hold DateTime.MinValue
            // until they are set.
            get;
            set;
        }

        /// <summary>
        /// 字段配置置标识。
        /// </summary>
        public string FieldConfigKey
        {
            get;
            set;
        }

        /// <summary>
        /// 操作选项。
        /// </summary>
        public OperateOption Option
        {
            get;
            set;
        }

        /// <summary>
        /// 插件集合。
        /// </summary>
        public List<AbstractOutInStockSeqPlugIn> PlugIns
        {
            get;
            set;
        }

        /// <summary>
        /// 是否保存数据库。
        /// </summary>
        public bool IsSaveDb
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 简单的编码名称对象
    /// </summary>
    [Serializable]
    public class NumberName
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public NumberName()
        {
            // Both fields start as empty strings, so a default instance shows empty text instead
            // of null.
            Name = String.Empty;
            Number = String.Empty;
        }

        /// <summary>
        /// 根据动态对象构建
        /// </summary>
        /// <param name="dy"></param>
        public NumberName(DynamicObject dy)
        {
            // Number falls back to an empty string when the object has no value for it. Name is
            // read as a LocaleValue, with a new LocaleValue as the fallback, and is turned into
            // text through ToString.
            Number=dy.GetValue("Number","");
            Name = dy.GetValue <LocaleValue>("Name", new LocaleValue()).ToString();
        }
    }
}
