/*
 * Turns a BillCodeRule into a serializable snapshot for deployment. It reduces the rule's user
 * references to integer ids and copies its entries into BillCodeRuleEntrySurrogate objects. Each
 * entry goes through the entry surrogate's constructor, so a null entry aborts the whole copy with
 * that constructor's exception. The parameterless constructor leaves RuleEntryList null, while the
 * copying one always creates a list, possibly empty.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class BillCodeRuleSurrogate
    {
        public BillCodeRuleSurrogate()
        {
        }
        public BillCodeRuleSurrogate(BillCodeRule bcRule)
        {
            // A null rule is rejected with a localized message before any field is read.
            if (bcRule == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("编码规则为Null", "002024030011512", SubSystemType.FORM));
            }
            // Each user reference is reduced to the value under its "Id" key, turned to text and
            // parsed as int, so a reference holding "1001" gives 1001. A missing reference leaves
            // the nullable id null, but a present one whose Id is null or not integer text throws.
            if (bcRule.CreatorID != null)
            {
                CreatorID = int.Parse(bcRule.CreatorID["Id"].ToString());
            }

            if (bcRule.ModifierID != null)
            {
                ModifierID = int.Parse(bcRule.ModifierID["Id"].ToString());
            }

            if (bcRule.AuditorID != null)
            {
                AuditorID = int.Parse(bcRule.AuditorID["Id"].ToString());
            }

            if (bcRule.ForbidderID != null)
            {
                ForbidderID = int.Parse(bcRule.ForbidderID["Id"].ToString());
            }
            this.AllowAdjust = bcRule.AllowAdjust;
            // The audit date is copied only for status "C"; any other status leaves AuditDate at
            // DateTime.MinValue. DocumentStatus must not be null here, or Equals throws before any
            // later field is copied.
            if (bcRule.DocumentStatus.Equals("C"))
            {
                this.AuditDate = bcRule.AuditDate;
            }
            
            this.BillFormID = bcRule.BillFormID;
            this.CreateDate = bcRule.CreateDate;
            this.Description = bcRule.Description;
            this.DocumentStatus = bcRule.DocumentStatus;
            this.ForbidDate = bcRule.ForbidDate;
            this.ForbidStatus = bcRule.ForbidStatus;
            this.Id = bcRule.Id;
            this.IsDefault = bcRule.IsDefault;
            // IsDirty is carried over as it stands; the surrogate itself never reads or acts on
            // it.
            this.IsDirty = bcRule.IsDirty;
            this.IsSysPreSet = bcRule.IsSysPreSet;
            this.ModifyDate = bcRule.ModifyDate;
            this.Name = bcRule.Name;
            this.NewSimulation = bcRule.NewSimulation;
            // Entries keep the rule's list order, with one surrogate each. A null or empty source
            // list yields an empty list, never a null one.
            this.RuleEntryList = new List<BillCodeRuleEntrySurrogate>();
            if (bcRule.RuleEntryList != null && bcRule.RuleEntryList.Count > 0)
            {
                foreach (BillCodeRuleEntry bcEntry in bcRule.RuleEntryList)
                {
                    RuleEntryList.Add(new BillCodeRuleEntrySurrogate(bcEntry));
                }
            }
        }

        /// <summary>
        /// 编码规则分录
        /// </summary>
        public List<BillCodeRuleEntrySurrogate> RuleEntryList { get; set; }

        /// <summary>
        /// 编码规则内码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 单据类型标识
        /// </summary>
        public string BillFormID { get; set; }

        /// <summary>
        /// 模拟编号
        /// </summary>
        public bool NewSimulation { get; set; }

        /// <summary>
        /// 允许修改单据编码
        /// </summary>
        public bool AllowAdjust { get; set; }

        /// <summary>
        /// 默认
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// 系统预置
        /// </summary>
        public bool IsSysPreSet { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string DocumentStatus { get; set; }

        
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime AuditDate { get; set; }

        
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForbidStatus { get; set; }

        
        /// <summary>
        /// 禁用日期
        /// </summary>
        public DateTime? ForbidDate { get; set; }

        /// <summary>
        /// 此属性控制是否更新缓存
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public int? CreatorID { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public int? ModifierID { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
        public int? AuditorID { get; set; }

        /// <summary>
        /// 禁用人
        /// </summary>
        public int? ForbidderID { get; set; }

    }
}
