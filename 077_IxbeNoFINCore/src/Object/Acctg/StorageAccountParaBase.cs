/*
 * Serializable parameter bag for a stock accounting calculation run. It carries the session, the
 * organization, system, policy and dimension ids, the period, currency and precision, plus
 * switches for what the calculation does. The constructor selects all five InstockCalType entries,
 * creates an empty hook-log set and creates empty NumberNameId holders. List properties such as
 * HookLogIdList and SubOrgs stay null until assigned. HookLogIdHashSet is derived lazily from
 * HookLogIdList.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// Binary serialization copies every field, including the private hook-log set and the
    /// auto-property backing fields. The constructor does not run on deserialization, so the
    /// defaults come from the serialized data.
    /// </summary>
    [Serializable]
    public class StorageAccountParaBase
    {
        public StorageAccountParaBase()
        {
            // These two flags would be false by default anyway; they are set explicitly alongside
            // the other defaults.
            ReCalEstimateCost = false;
            DeleteAdjustDataBeforeCal = false;
            // Every listed InstockCalType starts as true, so a caller opts out by setting an entry
            // to false. Calling Add again for an existing key throws, whereas the indexer
            // overwrites.
            SelectInstockTypeDict = new Dictionary<InstockCalType, bool>();
            SelectInstockTypeDict.Add(InstockCalType.HookCal, true);
            SelectInstockTypeDict.Add(InstockCalType.InitCal, true);
            SelectInstockTypeDict.Add(InstockCalType.OverOrgCal, true);
            SelectInstockTypeDict.Add(InstockCalType.CalFromBill, true);
            SelectInstockTypeDict.Add(InstockCalType.OverOrgInstockDiffCal, true);
            hookLogIdHashSet = new HashSet<string>();
            // Created here so callers can fill their members without a null check.
            AcctgOrg =new Parameters.NumberNameId();
            AcctgSys =new Parameters.NumberNameId();
            AcctPolicy =new Parameters.NumberNameId();
        }


        /// <summary>
        /// 会话信息
        /// </summary>
        public Context Context { get; set; }



        /// <summary>
        /// 记录日志ID的hashed
        /// </summary>
        private HashSet<string> hookLogIdHashSet;

        /// <summary>
        /// 逗号分割到每张表的挂接日志ID
        /// </summary>
        public string HookLogId { get; set; }

        /// <summary>
        /// 记录每个表的挂接日志ID
        /// </summary>
        public List<string> HookLogIdList { get; set; }

        /// <summary>
        /// 记录每个表的挂接日志ID
        /// </summary>
        public HashSet<string> HookLogIdHashSet
        {
            get
            {
                // Rebuilds the set when it is null, or when it is empty while HookLogIdList has
                // entries. For example, an empty set with HookLogIdList ["7","8","7"] becomes
                // {"7","8"}. Once the set is non-empty it is returned as is, so later edits to
                // HookLogIdList are not picked up. If the field is null while HookLogIdList is
                // also null, the HashSet constructor throws ArgumentNullException.
                if (hookLogIdHashSet == null || (hookLogIdHashSet.Count == 0 && !ListUtils.IsEmpty(HookLogIdList)))
                {
                    hookLogIdHashSet = new HashSet<string>(HookLogIdList);
                }
                return hookLogIdHashSet;
            }
        }

        /// <summary>
        /// 挂接日志的单据编号
        /// </summary>
        public string HookLogNumber { get; set; }


        /// <summary>
        /// 所有计算将全部继承此参数
        /// 核算组织ID
        /// </summary>
        public long AccountOrgID { get; set; }


        /// <summary>
        /// 会计核算体系
        /// </summary>
        public long AcctSystemID { get; set; }

        /// <summary>
        /// 会计核算政策
        /// </summary>
        public long AcctPolicyId { get; set; }

        /// <summary>
        /// 核算维度
        /// </summary>
        public long DimensionID { get; set; }


        /// <summary>
        /// 默认会计核算体系
        /// </summary>
        public long DefaultAcctSystem { get; set; }

        /// <summary>
        /// 是否计算时校验
        /// </summary>
        [Obsolete("此属性已废弃。不做逻辑处理")]
        public bool VerifyCal { get; set; }

        /// <summary>
        /// 此核算组织下的直接下级核算组织ID
        /// </summary>
        public List<long> SubOrgs { get; set; }


        /// <summary>
        /// 是否默认会计政策
        /// </summary>
        public bool IsDefaultAcctPolicy { get; set; }

        /// <summary>
        /// 默认使用的会计核算体系
        /// </summary>
        public long DefaultAcctSystemId { get; set; }

        /// <summary>
        /// 默认使用的会计核算政策
        /// </summary>
        public long DefaultAcctPolicyId { get; set; }

        /// <summary>
        /// 是否计算明细账
        /// </summary>
        public bool CalDetail { get; set; }


        /// <summary>
        /// 当前会计年份
        /// </summary>
        public int CurYear { get; set; }


        /// <summary>
        /// 当前会计期间
        /// </summary>
        public int CurPeriod { get; set; }


        /// <summary>
        /// 本年起始期间
        /// </summary>
        public DateTime StartYearPeriodDate { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyID { get; set; }

        /// <summary>
        /// 金额精度
        /// </summary>
        public int AmountDecimal { get; set; }


        /// <summary>
        /// 是否计算前先删除重核算调整数据，包括调整单据，进销调整日志，暂估冲销任务，调整明细帐，暂估调整明细账
        /// </summary>
        public bool DeleteAdjustDataBeforeCal { get; set; }

        /// <summary>
        /// 是否重核算暂估成本
        /// </summary>
        public bool ReCalEstimateCost { get; set; }

        /// <summary>
        /// 多账簿进销存核算：启用分区期初后，下级账簿没有与上级账簿对应的单据时，
        /// 按数量强制生成调整单据，下级账簿的期初金额会产生调整差异
        /// </summary>
        public bool GenAdjustCostByQty { get; set; }

        public bool NoUpdateAcctgBillCost { get; set; }

        public bool PeriodInstockCal { get; set; }

        public bool IsFromInventoryAcctgView { get; set; }

        /// <summary>
        /// 账簿ID,由于是计算核算的顶层实体，所以需要此字段。
        /// 外围调用到此方法的时候，未必能确定账簿ID，由于是序列化的原因，此类无法修改，
        /// 所以需要增加此属性，使得账簿ID能够传入。并且使得数据载入的 时候可以不用再取账簿ID。
        /// </summary>
        public long AcctgId { get; set; }

        /// <summary>
        /// 账簿分组参数，显示出单账簿组下所有账簿的数据载入信息
        /// </summary>
        public bool ForAutoCalInstock { get; set; }

        /// <summary>
        /// Read per calculation type. A key missing from the dictionary makes the indexer throw,
        /// which is why the constructor adds all five types.
        /// </summary>
        public Dictionary<InstockCalType, bool> SelectInstockTypeDict { get; set; }

        /// <summary>
        /// 指定核算组织数据
        /// </summary>
        public Parameters.NumberNameId AcctgOrg { get; set; }

        /// <summary>
        /// 指定核算体系数据
        /// </summary>
        public Parameters.NumberNameId AcctgSys { get; set; }

        /// <summary>
        /// 指定核算政策数据
        /// </summary>
        public Parameters.NumberNameId AcctPolicy { get; set; }

        public bool WriteTrace { set; get; }
    }

}
