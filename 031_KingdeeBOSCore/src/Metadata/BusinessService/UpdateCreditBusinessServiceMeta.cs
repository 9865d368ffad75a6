/*
 * Holds the settings of a credit-update form business service. These are the field keys a bill
 * uses for its number, customer, amount and similar data, forward and reverse update flags with
 * their filters, a payment type and plugin lists. The constructor fixes the action id at 64, gives
 * each instance a fresh GUID as FID, and fills the field keys with defaults. CollapseFieldMap
 * copies 18 field-key properties into FieldList as key/value pairs, and ExpendFieldMap copies them
 * back uppercased, so FieldList must be filled before ExpendFieldMap runs. Equals compares two
 * configurations setting by setting and reports every difference by its label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 信用更新配置
    /// </summary>
    [Serializable]
    public class UpdateCreditBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Passes a null base service to the other constructor, so both ways of constructing run
        /// the same initialization.
        /// </summary>
        public UpdateCreditBusinessServiceMeta()
            : this(null)
        {

        }

        public UpdateCreditBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            ActionId = 64L;
            // Each instance gets a new GUID, so two freshly built configurations never share an
            // FID. Equals does not compare FID, so this does not stop them from comparing equal.
            FID = System.Guid.NewGuid().ToString();
            // Defaults are assigned after ActionId and FID. Amount starts as "FAllAmount", which
            // matches its DefaultValue attribute.
            InitDefaultValue();
        }

        #region 服务定义
        /// <summary>
        /// Overrides the base property only to attach SimpleProperty and DefaultValue. Both
        /// accessors pass straight through to the base ActionId.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(64)]
        public override long ActionId
        {
            get => base.ActionId;
            set => base.ActionId = value;
        }
        #endregion

        #region 配置字段
        /// <summary>
        /// 标识符
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public virtual string FID { get; set; }

        /// <summary>
        /// 更新类型
        /// </summary>
        [DefaultValue("0")]
        [SimpleProperty]
        public virtual string UpdateType { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBillNo")]
        public virtual string BillNo { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBillTypeId")]
        public virtual string BillTypeId { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDate")]
        public virtual string Date { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        [DefaultValue("FCustId")]
        [SimpleProperty]
        public virtual string CustId { get; set; }

        /// <summary>
        /// 销售员
        /// </summary>
        [DefaultValue("FSalerId")]
        [SimpleProperty]
        public virtual string SalerId { get; set; }

        /// <summary>
        /// 销售组ID
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSaleGroupId")]
        public virtual string SaleGroupId { get; set; }

        /// <summary>
        /// 销售部门ID
        /// </summary>
        [DefaultValue("FSaleDeptId")]
        [SimpleProperty]
        public virtual string SaleDeptId { get; set; }

        /// <summary>
        /// 销售组织ID
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSaleOrgId")]
        public virtual string SaleOrgId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSettleCurrId")]
        public virtual string SettleCurrId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        [DefaultValue("FMaterialId")]
        [SimpleProperty]
        public virtual string MaterialId { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBaseUnitID")]
        public virtual string BaseUnitID { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        [DefaultValue("FBaseUnitQty")]
        [SimpleProperty]
        public virtual string BaseUnitQty { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        [DefaultValue("FAllAmount")]
        [SimpleProperty]
        public virtual string Amount { get; set; }

        /// <summary>
        /// 源单类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSrcType")]
        public virtual string SrcType { get; set; }

        /// <summary>
        /// 信用检查字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FCreditCheckResult")]
        public virtual string CreditCheckResult { get; set; }

        /// <summary>
        /// 核算客户类型
        /// </summary>
        [DefaultValue(" ")]
        [SimpleProperty]
        public virtual string CustItemType { get; set; }

        /// <summary>
        /// 核算客户
        /// </summary>
        [DefaultValue(" ")]
        [SimpleProperty]
        public virtual string CustItemId { get; set; }

        /// <summary>
        /// 信用更新明细表
        /// </summary>
        [SimpleProperty]
        public virtual string CreditDetailsTableName { get; set; }

        #region 过滤条件
        /// <summary>
        /// Localized description that goes with IsClearFilter. Equals compares neither this
        /// description nor IsClearFilter.
        /// </summary>
        [SimpleProperty]
        public LocaleValue IsClearFilterDescription { get; set; }

        [SimpleProperty]
        public virtual string IsClearFilter { get; set; }

        /// <summary>
        /// Forward-update switch. Equals compares it together with IsForFilter but ignores
        /// IsForFilterDescription.
        /// </summary>
        [SimpleProperty]
        public virtual bool IsForUpdate { get; set; }

        [SimpleProperty]
        public LocaleValue IsForFilterDescription { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern. It returns false when the forward filter
        /// description has no entries, so an empty description can be skipped when the object is
        /// written.
        /// </summary>
        private bool ShouldSerializeIsForFilterDescription()
        {
            return !ListUtils.IsEmpty((IEnumerable<KeyValuePair<int, string>>)IsForFilterDescription);
        }

        [SimpleProperty]
        public virtual string IsForFilter { get; set; }

        /// <summary>
        /// Reverse-update switch. Equals compares it together with IsOppFilter but ignores
        /// IsOppFilterDescription.
        /// </summary>
        [SimpleProperty]
        public virtual bool IsOppUpdate { get; set; }

        [SimpleProperty]
        public LocaleValue IsOppFilterDescription { get; set; }

        /// <summary>
        /// Applies the same empty-means-skip rule as the forward description, here to the reverse
        /// filter description.
        /// </summary>
        private bool ShouldSerializeIsOppFilterDescription()
        {
            return !ListUtils.IsEmpty((IEnumerable<KeyValuePair<int, string>>)IsOppFilterDescription);
        }

        [SimpleProperty]
        public virtual string IsOppFilter { get; set; }
        #endregion

        /// <summary>
        /// 分录
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FEntry")]
        public virtual string Entry { get; set; }

        /// <summary>
        /// 收付类型
        /// </summary>
        [DefaultValue("A")]
        [SimpleProperty]
        public virtual string BizType { get; set; }

        /// <summary>
        /// 更新信用服务配置类列表
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public virtual string UpdatePlugins { get; set; }

        /// <summary>
        /// 计算信用服务配置类列表
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public virtual string RecalPlugins { get; set; }

        /// <summary>
        /// 信用跟踪服务配置类列表
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public virtual string TrackRulePlugins { get; set; }

        /// <summary>
        /// 配置的字段List
        /// </summary>
        public List<KeyValue> FieldList { get; set; }
        #endregion

        #region 字段处理
        /// <summary>
        /// Rebuilds the 18 field-key properties from FieldList, one lookup per property through
        /// GetFieldKeyFromSetting. A key missing from the list sets its property to an empty
        /// string, and does not keep the old value or the default. Every value that is found comes
        /// back uppercased. FieldList must not be null, because the lookup enumerates it. BizType,
        /// UpdateType, the filters, the plugin lists and the table name are left untouched.
        /// </summary>
        public void ExpendFieldMap()
        {
            // Uppercasing changes values even after a plain round trip: with default settings,
            // CollapseFieldMap followed by this method turns Date from "FDate" into "FDATE". The
            // case-sensitive Equals then reports that Date as different from an instance still
            // holding "FDate".
            BillNo = GetFieldKeyFromSetting("FBillNo", this.FieldList);
            BillTypeId = GetFieldKeyFromSetting("FBillTypeId", this.FieldList);
            Date = GetFieldKeyFromSetting("FDate", this.FieldList);
            CustId = GetFieldKeyFromSetting("FCustId", this.FieldList);
            SalerId = GetFieldKeyFromSetting("FSalerId", this.FieldList);
            SaleGroupId = GetFieldKeyFromSetting("FSaleGroupId", this.FieldList);
            SaleDeptId = GetFieldKeyFromSetting("FSaleDeptId", this.FieldList);
            SaleOrgId = GetFieldKeyFromSetting("FSaleOrgId", this.FieldList);
            SettleCurrId = GetFieldKeyFromSetting("FSettleCurrId", this.FieldList);
            MaterialId = GetFieldKeyFromSetting("FMaterialId", this.FieldList);
            BaseUnitID = GetFieldKeyFromSetting("FBaseUnitID", this.FieldList);
            BaseUnitQty = GetFieldKeyFromSetting("FBaseUnitQty", this.FieldList);
            // Amount is read from the "FAmount" entry, the same key CollapseFieldMap writes it
            // under, even though its starting value is "FAllAmount". After a round trip Amount
            // therefore holds "FALLAMOUNT".
            Amount = GetFieldKeyFromSetting("FAmount", this.FieldList);
            SrcType = GetFieldKeyFromSetting("FSrcType", this.FieldList);
            CustItemType = GetFieldKeyFromSetting("FCustItemType", this.FieldList);
            CustItemId = GetFieldKeyFromSetting("FCustItemId", this.FieldList);
            CreditCheckResult = GetFieldKeyFromSetting("FCreditCheckResult", this.FieldList);
            Entry = GetFieldKeyFromSetting("FEntry", this.FieldList);
        }

        /// <summary>
        /// Replaces FieldList with a new list of 18 pairs. Each pair is keyed by the property's
        /// default field key and holds the property's current value. Any entries the old list had,
        /// including extra ones, are dropped. The order differs from the order ExpendFieldMap uses,
        /// which does not matter because lookups go by key. Values are stored exactly as they are,
        /// null included, and a null value later makes ExpendFieldMap throw when it uppercases it.
        /// </summary>
        public void CollapseFieldMap()
        {
            this.FieldList = new List<KeyValue>();
            this.FieldList.Add(new KeyValue("FBillNo", BillNo));
            this.FieldList.Add(new KeyValue("FBillTypeId", BillTypeId));
            this.FieldList.Add(new KeyValue("FDate", Date));
            this.FieldList.Add(new KeyValue("FCustId", CustId));
            this.FieldList.Add(new KeyValue("FSalerId", SalerId));
            this.FieldList.Add(new KeyValue("FSaleGroupId", SaleGroupId));
            this.FieldList.Add(new KeyValue("FSaleDeptId", SaleDeptId));
            this.FieldList.Add(new KeyValue("FSaleOrgId", SaleOrgId));
            this.FieldList.Add(new KeyValue("FSettleCurrId", SettleCurrId));
            this.FieldList.Add(new KeyValue("FBaseUnitID", BaseUnitID));
            this.FieldList.Add(new KeyValue("FBaseUnitQty", BaseUnitQty));
            this.FieldList.Add(new KeyValue("FAmount", Amount));
            this.FieldList.Add(new KeyValue("FMaterialId", MaterialId));
            this.FieldList.Add(new KeyValue("FSrcType", SrcType));
            this.FieldList.Add(new KeyValue("FCustItemType", CustItemType));
            this.FieldList.Add(new KeyValue("FCustItemId", CustItemId));
            this.FieldList.Add(new KeyValue("FCreditCheckResult", CreditCheckResult));
            this.FieldList.Add(new KeyValue("FEntry", Entry));
        }

        /// <summary>
        /// Takes the first pair whose key matches case-insensitively, so if a key appears more than
        /// once only the earliest entry counts. No match returns an empty string. A match returns
        /// its value uppercased with the invariant culture, so "fDate" becomes "FDATE". A matched
        /// pair whose value is null throws.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            var pair = keyValues.FirstOrDefault(item => item.Key.EqualsIgnoreCase(key));
            if (pair == null)
            {
                return string.Empty;
            }

            return pair.Value.ToUpperInvariant();
        }

        #endregion

        /// <summary>
        /// Every setting is compared rather than stopping at the first mismatch. Each differing
        /// setting appends its localized label to errorSb, so the caller gets the full list.
        /// Strings are compared after trimming, so " A" equals "A", but the comparison is
        /// case-sensitive, so "FDATE" differs from "FDate". Apart from the table name and filter
        /// strings, any compared string being null on either side throws. FID, UpdateType, plugin lists and filter descriptions are not
        /// compared.
        /// </summary>
        public bool Equals(UpdateCreditBusinessServiceMeta compareObj, StringBuilder errorSb)
        {
            // Starts true and is only ever cleared, so a single difference is enough to return
            // false, while every later check still runs and adds its label.
            var returnFlag = true;
            // The null-conditional Trim makes two null table names equal. A null name still
            // differs from an empty or blank one, because " ".Trim() gives "" and "" is not equal
            // to null.
            if (this.CreditDetailsTableName?.Trim() != compareObj.CreditDetailsTableName?.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【信用更新明细表】", "002024030011677", SubSystemType.FORM));
            }
            // Boolean switches are compared directly, with no trimming or null handling.
            if (this.IsForUpdate != compareObj.IsForUpdate)
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【是否正向更新】", "002024030011680", SubSystemType.FORM));
            }
            // The forward and reverse filter texts get the same null-tolerant, trimmed comparison
            // as the table name.
            if (this.IsForFilter?.Trim() != compareObj.IsForFilter?.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【是否正向更新过滤条件】", "002024030011683", SubSystemType.FORM));
            }
            if (this.IsOppUpdate != compareObj.IsOppUpdate)
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【是否反向更新】", "002024030011686", SubSystemType.FORM));
            }
            if (this.IsOppFilter?.Trim() != compareObj.IsOppFilter?.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【是否反向更新过滤条件】", "002024030011689", SubSystemType.FORM));
            }
            // From here on Trim is called with no null check, so each of these settings needs a
            // non-null value on both objects. The constructor defaults and ExpendFieldMap's
            // empty-string fallback provide that, unless a value is later set to null.
            if (this.BizType.Trim() != compareObj.BizType.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【收款类型】", "002024030011692", SubSystemType.FORM));
            }
            if (this.BillNo.Trim() != compareObj.BillNo.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【单据编号】", "002024030011695", SubSystemType.FORM));
            }
            if (this.BillTypeId.Trim() != compareObj.BillTypeId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【单据类型】", "002024030011698", SubSystemType.FORM));
            }
            if (this.Date.Trim() != compareObj.Date.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【单据日期】", "002024030011701", SubSystemType.FORM));
            }
            if (this.CustId.Trim() != compareObj.CustId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【客户】", "002024030011704", SubSystemType.FORM));
            }
            if (this.SalerId.Trim() != compareObj.SalerId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【销售员】", "002024030011707", SubSystemType.FORM));
            }
            if (this.SaleGroupId.Trim() != compareObj.SaleGroupId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【销售组】", "002024030011710", SubSystemType.FORM));
            }
            if (this.SaleDeptId.Trim() != compareObj.SaleDeptId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【销售部门】", "002024030011713", SubSystemType.FORM));
            }
            if (this.SaleOrgId.Trim() != compareObj.SaleOrgId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【销售组织】", "002024030011716", SubSystemType.FORM));
            }
            if (this.SettleCurrId.Trim() != compareObj.SettleCurrId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【币别】", "002024030011719", SubSystemType.FORM));
            }
            if (this.BaseUnitID.Trim() != compareObj.BaseUnitID.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【基本单位】", "002024030011722", SubSystemType.FORM));
            }
            if (this.BaseUnitQty.Trim() != compareObj.BaseUnitQty.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【基本单位数量】", "002024030011725", SubSystemType.FORM));
            }
            // Amount is compared as its current text. A configuration still holding the default
            // "FAllAmount" differs from one whose Amount became "FALLAMOUNT" after ExpendFieldMap.
            if (this.Amount.Trim() != compareObj.Amount.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【金额】", "002024030011728", SubSystemType.FORM));
            }
            if (this.MaterialId.Trim() != compareObj.MaterialId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【物料】", "002024000005595", SubSystemType.FORM));
            }
            if (this.SrcType.Trim() != compareObj.SrcType.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【源单类型】", "002024030011674", SubSystemType.FORM));
            }
            if (this.CustItemType.Trim() != compareObj.CustItemType.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【核算客户类型】", "002024030011731", SubSystemType.FORM));
            }
            if (this.CustItemId.Trim() != compareObj.CustItemId.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【核算客户】", "002024030011734", SubSystemType.FORM));
            }
            // Like every string check here, this one ignores surrounding spaces but not case, so
            // "FCreditCheckResult " equals "FCreditCheckResult" while "FCREDITCHECKRESULT" does
            // not.
            if (this.CreditCheckResult.Trim() != compareObj.CreditCheckResult.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【信用检查字段】", "002024030011737", SubSystemType.FORM));
            }
            if (this.Entry.Trim() != compareObj.Entry.Trim())
            {
                returnFlag = false;
                errorSb.Append(ResManager.LoadKDString("【分录】", "002024030011740", SubSystemType.FORM));
            }
            // The result is the combined outcome of all checks. errorSb holds the labels of every
            // differing setting in check order, and is left unchanged when everything matches.
            return returnFlag;
        }


        /// <summary>
        /// Only the constructor calls this method, after ActionId and FID are set. Running it again
        /// would overwrite every listed property, discarding edited field keys and resetting the
        /// three plugin lists to empty strings.
        /// </summary>
        private void InitDefaultValue()
        {
            // These assignments mirror the DefaultValue attributes. MaterialId is assigned twice with the same value, so the second
            // assignment has no effect.
            UpdateType = "0";
            BizType = "A";
            BillNo = "FBillNo";
            BillTypeId = "FBillTypeId";
            Date = "FDate";
            CustId = "FCustId";
            SalerId = "FSalerId";
            SaleGroupId = "FSaleGroupId";
            SaleDeptId = "FSaleDeptId";
            SaleOrgId = "FSaleOrgId";
            SettleCurrId = "FSettleCurrId";
            MaterialId = "FMaterialId";
            BaseUnitID = "FBaseUnitID";
            BaseUnitQty = "FBaseUnitQty";
            Amount = "FAllAmount";
            MaterialId = "FMaterialId";
            SrcType = "FSrcType";
            CustItemType = "FCustItemType";
            CustItemId = "FCustItemId";
            CreditCheckResult = "FCreditCheckResult";
            Entry = "FEntry";
            // Plugin lists start as empty strings rather than null. Neither Equals nor the
            // field-map methods read them.
            UpdatePlugins = "";
            RecalPlugins = "";
            TrackRulePlugins = "";
        }
    }
}
