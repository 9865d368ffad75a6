/*
 * Holds the settings for one write-off run as a mutable, serializable object: a policy code,
 * forward and backward day counts, several on/off switches, dates, bill type and entry ID filters,
 * and three sets of relation keys and organization IDs. Each set is created on its first read, so
 * reading it never yields null, and the organization sets are filled one ID at a time through
 * their Add methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs
{

    /// <summary>
    /// DefaultValue only records a default for tools that read the attribute; it assigns nothing,
    /// so the flags start false and WriteOffPolicy starts at 0 until set.
    /// </summary>
    [Serializable]
    public class WriteOffArg
    {
        /// <summary>
        /// These backing fields stay null until the matching property getter first runs.
        /// </summary>
        private HashSet<string> _relationKeys;
        private HashSet<long> _forecastOrgs;
        private HashSet<long> _writeOffOrgs;
        /// <summary>
        /// 对账范围
        /// </summary>
        [DefaultValue(1)]
        public int WriteOffPolicy { get; set; }
        /// <summary>
        /// 向后多少天
        /// </summary>
        [DefaultValue(0)]
        public int BackwardDays { get; set; }
        /// <summary>
        /// 向前多少天
        /// </summary>
        [DefaultValue(0)]
        public int ForwardDays { get; set; }
        /// <summary>
        /// 包含未审核预测
        /// </summary>
        [DefaultValue(false)]
        public bool IsCalcUnApprove { get; set; }
        /// <summary>
        /// 订单关闭产生对账
        /// </summary>
        [DefaultValue(false)]
        public bool IsCloseCalc { get; set; }
        /// <summary>
        /// 订单关闭反生对账
        /// </summary>
        [DefaultValue(false)]
        public bool IsCloseRoCalc { get; set; }
        /// <summary>
        /// 仅生成未发货数量
        /// </summary>
        [DefaultValue(false)]
        public bool UnshippedQtyOnly { get; set; }

        [DefaultValue(false)]
        public bool IsSplitForecastBill { get; set; }
        [DefaultValue(false)]
        public bool IsSplitWriteOffBill { get; set; }

        /// <summary>
        /// Unset, StartDate, EndData and DateDay all hold DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime EndData { get; set; }

        public DateTime DateDay { get; set; }

        public long SchemeId { get; set; }

        /// <summary>
        /// 订单业务类型
        /// </summary>
        public string[] SrcBillType { get; set; }
        /// <summary>
        /// 销售预测业务类型
        /// </summary>
        public string[] ForecastBillType { get; set; }
        /// <summary>
        /// 销售预测行ID集合
        /// </summary>
        public List<long> FoEntryids { get; set; }
        /// <summary>
        /// 销售订单行ID集合（过滤条件）
        /// </summary>
        public List<long> SoEntryids { get; set; }
        /// <summary>
        /// 客户ID集合，默认空，表示所有客户
        /// </summary>
        public List<long> CustomerIds { get; set; }

        /// <summary>
        /// RelationKeys has no Add method of its own; callers add to the set this getter returns.
        /// </summary>
        public HashSet<string> RelationKeys
        {
            get
            {
                if (_relationKeys == null)
                {
                    _relationKeys = new HashSet<string>();
                }
                return _relationKeys;
            }
        }
        /// <summary>
        /// 所有参与计算的预测组织
        /// </summary>
        public HashSet<long> ForecastOrgs
        {
            get
            {
                if (_forecastOrgs == null)
                {
                    _forecastOrgs = new HashSet<long>();
                }
                return _forecastOrgs;
            }
        }
        /// <summary>
        /// HashSet ignores repeats: calling AddForecastOrg(100) twice leaves one entry, and the
        /// second Add simply returns false.
        /// </summary>
        public void AddForecastOrg(long orgId)
        {
            // Passing the property rather than the field makes the getter create the set first, so
            // the first add never meets null.
            AddOrgIdToDct(orgId, ForecastOrgs);
        }

        /// <summary>
        /// 所有参与计算的对账组织
        /// </summary>
        public HashSet<long> WriteOffOrgs
        {
            get
            {
                if (_writeOffOrgs == null)
                {
                    _writeOffOrgs = new HashSet<long>();
                }
                return _writeOffOrgs;
            }
        }
        public void AddWriteOffOrg(long orgId)
        {
            AddOrgIdToDct(orgId, WriteOffOrgs);
        }

        private void AddOrgIdToDct(long orgId, HashSet<long> dctOrgIds)
        {
            dctOrgIds.Add(orgId);
        }
    }
}
