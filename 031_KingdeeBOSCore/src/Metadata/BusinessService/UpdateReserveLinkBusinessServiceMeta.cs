/*
 * Holds the settings of a change-reserve-link business service: two switches, a filter, and the
 * bill field keys from which supply material, organization, date, stock, location, BOM, lot,
 * tracking and project numbers, auxiliary property, base unit, base quantity and yield rate are
 * read. The field keys also live as ParmValue entries in FieldList. CollapseFieldMap builds that
 * list from the properties once per instance, and ExpendFieldMap copies it back into the
 * properties in upper case.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 变更预留关系业务服务动态类
    /// </summary>
    [Serializable]
    public class UpdateReserveLinkBusinessServiceMeta : FormBusinessService
    {
        #region ctor
        /// <summary>
        /// ExpendFieldMap matches its map keys against each entry's FieldKey and reads
        /// BillFieldKey. The constructor starts the list empty, so an expand before any collapse
        /// clears every mapped property to an empty string.
        /// </summary>
        public List<ParmValue> FieldList { get; set; }

        /// <summary>
        /// Chains to the other constructor with no base service, so FieldList is still created.
        /// </summary>
        public UpdateReserveLinkBusinessServiceMeta() : this(null) { }

        public UpdateReserveLinkBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            this.FieldList = new List<ParmValue>();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 直接预留（真），预留（假）
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public virtual bool IsStockBill { get; set; }

        /// <summary>
        /// 不允许直接预留
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public virtual bool NoDirectReserve { get; set; }

        /// <summary>
        /// 取供应物料的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyMaterialField { get; set; }


        /// <summary>
        /// 取供应组织的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyOrgIdField { get; set; }

        /// <summary>
        /// 取供应日期的字段
        /// </summary>

        [SimpleProperty]
        public virtual string SupplyDateField { get; set; }


        /// <summary>
        /// 取供应仓库的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyStockField { get; set; }


        /// <summary>
        /// 取供应库位的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyStockLocField { get; set; }

        /// <summary>
        /// 取BOM的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyBomField { get; set; }

        /// <summary>
        /// 取批号的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyLotField { get; set; }

        /// <summary>
        /// 取计划跟踪号的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyMtoNoField { get; set; }

        /// <summary>
        /// 取项目编号
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyProjectNoField { get; set; }


        /// <summary>
        /// 取辅助属性的字段
        /// </summary>
        [SimpleProperty]
        public virtual string SupplyAuxpropField { get; set; }


        /// <summary>
        /// 取基本供应单位的字段
        /// </summary>
        [SimpleProperty]
        public virtual string BaseSupplyUnitField { get; set; }


        /// <summary>
        /// 取基本供应数量字段
        /// </summary>
        [SimpleProperty]
        public virtual string BaseSupplyQtyField { get; set; }

        /// <summary>
        /// 取供应物料的损耗率字段
        /// </summary>
        [SimpleProperty]
        public virtual string YieldRateField { get; set; }

        /// <summary>
        /// Starts as an empty string, so SrcBillFormIdField reads "" rather than null until it is
        /// set; neither source-bill property is part of the field map.
        /// </summary>
        private string _srcFormIdField = string.Empty;
        /// <summary>
        /// 源单类型
        /// </summary>
        [SimpleProperty]
        public virtual string SrcBillFormIdField
        {
            get
            {
                return this._srcFormIdField;
            }
            set
            {
                this._srcFormIdField = value;
            }
        }

        /// <summary>
        /// Same empty-string start as _srcFormIdField, here for SrcBillNoField.
        /// </summary>
        private string _srcBillNoField = string.Empty;
        /// <summary>
        /// 源单编号
        /// </summary>
        [SimpleProperty]
        public virtual string SrcBillNoField
        {
            get
            {
                return this._srcBillNoField;
            }
            set
            {
                this._srcBillNoField = value;
            }

        }

        /// <summary>
        /// 过滤条件描述（常用于跨单据带数据）
        /// </summary>
        [SimpleProperty]
        public LocaleValue FilterDescription { get; set; }

        /// <summary>
        /// Follows the .NET ShouldSerialize naming pattern: it returns false when FilterDescription
        /// IsEmpty(), so an empty description is not written out.
        /// </summary>
        private bool ShouldSerializeFilterDescription()
        {
            if (FilterDescription.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 过滤条件（常用于跨单据带数据）
        /// </summary>
        [SimpleProperty]
        public virtual string Filter { get; set; }
        #endregion

        #region 方法

        /// <summary>
        /// 扩展字段映射集合
        /// </summary>
        public void ExpendFieldMap()
        {
            // Each of the 13 mapped properties is overwritten; a key missing from FieldList yields
            // an empty string in place of the earlier value.
            SupplyOrgIdField = GetFieldKeyFromSetting("FSUPPLYORGID", FieldList);
            SupplyMaterialField = GetFieldKeyFromSetting("FSUPPLYMATERIALID", FieldList);
            SupplyDateField = GetFieldKeyFromSetting("FSUPPLYDATE", FieldList);
            SupplyStockField = GetFieldKeyFromSetting("FSUPPLYSTOCKID", FieldList);
            SupplyStockLocField = GetFieldKeyFromSetting("FSUPPLYSTOCKLOCID", FieldList);
            SupplyBomField = GetFieldKeyFromSetting("FSUPPLYBOMID", FieldList);
            SupplyLotField = GetFieldKeyFromSetting("FSUPPLYLOT", FieldList);
            SupplyMtoNoField = GetFieldKeyFromSetting("FSUPPLYMTONO", FieldList);
            SupplyProjectNoField = GetFieldKeyFromSetting("FSUPPLYPROJECTNO", FieldList);
            SupplyAuxpropField = GetFieldKeyFromSetting("FSUPPLYAUXPROPID", FieldList);
            BaseSupplyUnitField = GetFieldKeyFromSetting("FBASESUPPLYUNITID", FieldList);
            BaseSupplyQtyField = GetFieldKeyFromSetting("FBASESUPPLYQTY", FieldList);
            YieldRateField = GetFieldKeyFromSetting("FYIELDRATE", FieldList);
        }

        /// <summary>
        /// 收敛元数据外部映射
        /// </summary>
        public void CollapseFieldMap()
        {
            // Locking the instance makes concurrent callers on the same object take turns, so the
            // first-run check and the rebuild happen as one step and the list is built once.
            lock (this)
            {
                // Only the first call does any work; later calls leave FieldList unchanged even if
                // the properties have changed since, and nothing in this class sets isFirstRun
                // back to true.
                if (!isFirstRun)
                    return;
                // A new list replaces the one from the constructor or from outside, so earlier
                // entries, including ones under keys not mapped here, are dropped.
                this.FieldList = new List<ParmValue>();
                AddToFieldList("FSUPPLYORGID", SupplyOrgIdField);
                AddToFieldList("FSUPPLYMATERIALID", SupplyMaterialField);
                AddToFieldList("FSUPPLYDATE", SupplyDateField);
                AddToFieldList("FSUPPLYSTOCKID", SupplyStockField);
                AddToFieldList("FSUPPLYSTOCKLOCID", SupplyStockLocField);
                AddToFieldList("FSUPPLYBOMID", SupplyBomField);
                AddToFieldList("FSUPPLYLOT", SupplyLotField);
                AddToFieldList("FSUPPLYMTONO", SupplyMtoNoField);
                AddToFieldList("FSUPPLYPROJECTNO", SupplyProjectNoField);
                AddToFieldList("FSUPPLYAUXPROPID", SupplyAuxpropField);
                AddToFieldList("FBASESUPPLYUNITID", BaseSupplyUnitField);
                AddToFieldList("FBASESUPPLYQTY", BaseSupplyQtyField);
                AddToFieldList("FYIELDRATE", YieldRateField);
                isFirstRun = false;
            }
        }
        /// <summary>
        /// 添加映射到键值集合
        /// </summary>
        /// <param name="key"></param>
        /// <param name="parmValue"></param>
        private void AddToFieldList(string key, string parmValue)
        {
            // Null, empty and whitespace-only values are skipped, so the list holds only
            // configured fields. With SupplyBomField empty, no FSUPPLYBOMID entry is added, and a
            // later ExpendFieldMap sets SupplyBomField to an empty string.
            if (string.IsNullOrWhiteSpace(parmValue) == false)
            {
                FieldList.Add(new ParmValue(key, parmValue));
            }
        }

        /// <summary>
        /// 获取映射的单据字段标识
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        private string GetFieldKeyFromSetting(string key, List<ParmValue> keyValues)
        {
            // Takes the first entry whose FieldKey equals key without regard to case, so with
            // duplicates the earliest entry wins; with no match the result is string.Empty.
            var fKeyValue = keyValues.FirstOrDefault(item => item.FieldKey.EqualsIgnoreCase(key));
            if (fKeyValue == null)
            {
                return string.Empty;
            }
            // Invariant-culture upper-casing turns a BillFieldKey of "fBaseQty" into "FBASEQTY"
            // whatever the current culture.
            return fKeyValue.BillFieldKey.ToUpperInvariant();
        }

        /// <summary>
        /// Starts true and is cleared under the lock at the end of the first CollapseFieldMap.
        /// </summary>
        bool isFirstRun = true;
        #endregion
    }
}
