/*
 * Operation metadata for a credit amount query that stores which bill field keys the query uses,
 * such as bill number, customer, sales organization and amount. Each key property starts at a
 * fixed default name. CollapseFieldMap flattens the keys into FieldList as name/value pairs, and
 * ExpendFieldMap reads them back from such a list. The copying constructor takes general operation
 * settings from an existing FormOperation and then resets every key to its default. The filter
 * flags, filter texts and their localized descriptions are plain serialized settings that the
 * mapping methods leave untouched.
 */
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    [Serializable]
    public class QueryCreditAmountOperationMeta : FormOperation
    {
        /// <summary>
        /// Chains with a null base, so only the key defaults are applied.
        /// </summary>
        public QueryCreditAmountOperationMeta() :this(null)
        {
        }

        /// <summary>
        /// Copying constructor; a null base is allowed and simply skips the copy.
        /// </summary>
        public QueryCreditAmountOperationMeta(FormOperation baseOperation)
        {
            // Only these ten members are assigned from the base operation.
            if (baseOperation != null)
            {
                this.OperationId = baseOperation.OperationId;
                this.OperationName = baseOperation.OperationName;
                this.Parmeter = baseOperation.Parmeter;
                this.Validations = baseOperation.Validations;
                this.IsConfirm = baseOperation.IsConfirm;
                this.Name = baseOperation.Name;
                this.Operation = baseOperation.Operation;
                this.OperEleIds = baseOperation.OperEleIds;
                this.ReLoadKeys = baseOperation.ReLoadKeys;
                this.LoadKeys = baseOperation.LoadKeys;
            }
            // Runs after the copy on every path, so a new instance always starts with the default
            // field keys, whatever the base held.
            this.InitDefaultValue();
        }

        /// <summary>
        /// ID键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("")]
        public virtual string FID { get; set; }

        /// <summary>
        /// 单据编号键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FBillNo")]
        public virtual string BillNo { get; set; }

        /// <summary>
        /// 单据类型键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FBillTypeId")]
        public virtual string BillTypeId { get; set; }

        /// <summary>
        /// 单据日期键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FDate")]
        public virtual string Date { get; set; }

        /// <summary>
        /// 往来单位键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FCustId")]
        public virtual string CustId { get; set; }

        /// <summary>
        /// 销售员键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FSalerId")]
        public virtual string SalerId { get; set; }

        /// <summary>
        /// 销售组键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FSaleGroupId")]
        public virtual string SaleGroupId { get; set; }

        /// <summary>
        /// 销售部门键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FSaleDeptId")]
        public virtual string SaleDeptId { get; set; }

        /// <summary>
        /// 结算组织键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FSaleOrgId")]
        public virtual string SaleOrgId { get; set; }

        /// <summary>
        /// 结算币别键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FSettleCurrId")]
        public virtual string SettleCurrId { get; set; }

        /// <summary>
        /// 主单位键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FBaseUnitID")]
        public virtual string BaseUnitID { get; set; }

        /// <summary>
        /// 主单位数量键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FBaseUnitQty")]
        public virtual string BaseUnitQty { get; set; }

        /// <summary>
        /// 价税合计键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FAmount")]
        public virtual string Amount { get; set; }

        /// <summary>
        /// 来源类型键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue("FSrcType")]
        public virtual string SrcType { get; set; }

        /// <summary>
        /// 客户类型键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue(" ")]
        public virtual string CustItemType { get; set; }

        /// <summary>
        /// 客户ID键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [System.ComponentModel.DefaultValue(" ")]
        public virtual string CustItemId { get; set; }

        /// <summary>
        /// 信控过滤的表名键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public virtual string CreditDetailsTableName { get; set; }

        /// <summary>
        /// 是否需要过滤赋值键
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public virtual bool IsForUpdate { get; set; }

        /// <summary>
        /// 赋值SQL语句过滤条件
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public LocaleValue IsForFilterDescription { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern and returns false when ListUtils.IsEmpty
        /// reports the description empty, so serializers that honor the pattern can leave the
        /// description out.
        /// </summary>
        private bool ShouldSerializeIsForFilterDescription()
        {
            return !ListUtils.IsEmpty(this.IsForFilterDescription);
        }

        /// <summary>
        /// 赋值SQL语句过滤条件
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public virtual string IsForFilter { get; set; }

        /// <summary>
        /// 是否需要过滤赋值键(快递)
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public virtual bool IsOppUpdate { get; set; }

        /// <summary>
        /// 赋值SQL语句过滤条件(快递)
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public LocaleValue IsOppFilterDescription { get; set; }

        /// <summary>
        /// Same rule as ShouldSerializeIsForFilterDescription, applied to IsOppFilterDescription.
        /// </summary>
        private bool ShouldSerializeIsOppFilterDescription()
        {
            return !ListUtils.IsEmpty(this.IsOppFilterDescription);
        }

        /// <summary>
        /// 赋值SQL语句过滤条件(快递)
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        public virtual string IsOppFilter { get; set; }

        /// <summary>
        /// 信控操作的所有键列表（内存中传递的变量）
        /// </summary>
        public List<KeyValue> FieldList { get; set; }

        /// <summary>
        /// 将实体上的值映射出来
        /// </summary>
        public  void ExpendFieldMap()
        {
            // FieldList must be assigned first, as CollapseFieldMap does, or FirstOrDefault throws
            // ArgumentNullException. Each property is looked up by its default name, ignoring
            // case; a missing name sets the property to an empty string, and a found one sets it
            // to the upper-cased value. Example: an entry (fbillno, FNumber) makes BillNo FNUMBER,
            // and a collapse followed by an expand turns FBillNo into FBILLNO. FID is not part of
            // this mapping.
            this.BillNo = GetFieldKeyFromSetting("FBillNo", this.FieldList);
            this.BillTypeId = GetFieldKeyFromSetting("FBillTypeId", this.FieldList);
            this.Date = GetFieldKeyFromSetting("FDate", this.FieldList);
            this.CustId = GetFieldKeyFromSetting("FCustId", this.FieldList);
            this.SalerId = GetFieldKeyFromSetting("FSalerId", this.FieldList);
            this.SaleGroupId = GetFieldKeyFromSetting("FSaleGroupId", this.FieldList);
            this.SaleDeptId = GetFieldKeyFromSetting("FSaleDeptId", this.FieldList);
            this.SaleOrgId = GetFieldKeyFromSetting("FSaleOrgId", this.FieldList);
            this.SettleCurrId = GetFieldKeyFromSetting("FSettleCurrId", this.FieldList);
            this.BaseUnitID = GetFieldKeyFromSetting("FBaseUnitID", this.FieldList);
            this.BaseUnitQty = GetFieldKeyFromSetting("FBaseUnitQty", this.FieldList);
            this.Amount = GetFieldKeyFromSetting("FAmount", this.FieldList);
            this.SrcType = GetFieldKeyFromSetting("FSrcType", this.FieldList);
            this.CustItemType = GetFieldKeyFromSetting("FCustItemType", this.FieldList);
            this.CustItemId = GetFieldKeyFromSetting("FCustItemId", this.FieldList);
        }

        /// <summary>
        /// 将实体上的值meta合并掉
        /// </summary>
        public void CollapseFieldMap()
        {
            // Replaces any existing list instead of appending to it, and produces fifteen pairs in
            // a fixed order, keyed by the default names and holding the current property values,
            // null ones included.
            FieldList = new List<KeyValue>();
            FieldList.Add(new KeyValue("FBillNo", this.BillNo));
            FieldList.Add(new KeyValue("FBillTypeId", this.BillTypeId));
            FieldList.Add(new KeyValue("FDate", this.Date));
            FieldList.Add(new KeyValue("FCustId", this.CustId));
            FieldList.Add(new KeyValue("FSalerId", this.SalerId));
            FieldList.Add(new KeyValue("FSaleGroupId", this.SaleGroupId));
            FieldList.Add(new KeyValue("FSaleDeptId", this.SaleDeptId));
            FieldList.Add(new KeyValue("FSaleOrgId", this.SaleOrgId));
            FieldList.Add(new KeyValue("FSettleCurrId", this.SettleCurrId));
            FieldList.Add(new KeyValue("FBaseUnitID", this.BaseUnitID));
            FieldList.Add(new KeyValue("FBaseUnitQty", this.BaseUnitQty));
            FieldList.Add(new KeyValue("FAmount", this.Amount));
            FieldList.Add(new KeyValue("FSrcType", this.SrcType));
            FieldList.Add(new KeyValue("FCustItemType", this.CustItemType));
            FieldList.Add(new KeyValue("FCustItemId", this.CustItemId));
        }

        /// <summary>
        /// Looks up one key setting by name in a KeyValue list; only ExpendFieldMap calls it.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            // The first entry whose key matches, ignoring case, wins, so any later duplicates are
            // ignored.
            var valuePair = keyValues.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, key));
            // No match blanks the property rather than keeping its previous or default name.
            if (valuePair == null)
            {
                return string.Empty;
            }
            // A matched entry whose Value is null throws NullReferenceException here;
            // CollapseFieldMap stores null for any key property that is null.
            return valuePair.Value.ToUpperInvariant();
        }

        /// <summary>
        /// Called only from the constructor; resets all fifteen mapped key properties and leaves
        /// FID, the filter flags and the filter texts unchanged.
        /// </summary>
        private void InitDefaultValue()
        {
            // The default names equal the names used in FieldList, so CollapseFieldMap on a fresh
            // instance pairs each name with itself.
            this.BillNo = "FBillNo";
            this.BillTypeId = "FBillTypeId";
            this.Date = "FDate";
            this.CustId = "FCustId";
            this.SalerId = "FSalerId";
            this.SaleGroupId = "FSaleGroupId";
            this.SaleDeptId = "FSaleDeptId";
            this.SaleOrgId = "FSaleOrgId";
            this.SettleCurrId = "FSettleCurrId";
            this.BaseUnitID = "FBaseUnitID";
            this.BaseUnitQty = "FBaseUnitQty";
            this.Amount = "FAmount";
            this.SrcType = "FSrcType";
            this.CustItemType = "FCustItemType";
            this.CustItemId = "FCustItemId";
        }
    }
}
