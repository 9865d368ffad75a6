/*
 * Holds the filter state and shared helpers for stock warning reports that compare stock with
 * safety, maximum and minimum stock levels. SetFilter must run first: it copies the custom filter
 * values into the protected fields. GetFilter and BuildRptTitle then read those fields to build
 * the SQL condition text and the material range title. SetDspInsteadColumns and SetDecimalControl
 * only configure report properties, and DropSessionTemp removes a session temp table by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Derived report services use these fields and helpers; the filter fields keep their initial
    /// values until SetFilter is called.
    /// </summary>
    public class WarnStockRptCommon : SysReportBaseService
    {
        #region 属性

        /// <summary>
        /// Threshold for the safety-stock check: the quantity is used when _isDiffereceQty is true,
        /// the rate otherwise, and SetFilter reads only the one that applies.
        /// </summary>
        protected decimal _iDiffereceQty = 0;
        protected decimal _iDiffereceRate = 0;
        protected bool _isCheckMaxStockFilter = false;
        /// <summary>
        /// Max-stock settings, used only when _isCheckMaxStockFilter is true; _isMaxDiffereceQty
        /// chooses between the quantity and the rate threshold.
        /// </summary>
        protected bool _isMaxDiffereceQty = false;
        protected decimal _iMaxDiffereceQty = 0;
        protected decimal _iMaxDiffereceRate = 0;

        /// <summary>
        /// Min-stock settings, following the same flag and threshold pattern as the max-stock
        /// group.
        /// </summary>
        protected bool _isCheckMinStockFilter = false;
        protected bool _isMinDiffereceQty = false;
        protected decimal _iMinDiffereceQty = 0;
        protected decimal _iMinDiffereceRate = 0;
        /// <summary>
        /// When false, GetFilter keeps only rows whose FFORBIDSTATUS is 'A'.
        /// </summary>
        protected bool _isShowForbidMaterial = false;

        /// <summary>
        /// Raw comma-separated organization ids from the filter; ToIdList drops non-numeric entries
        /// before they enter the IN list.
        /// </summary>
        protected string _stockOrgIds = "";
        /// <summary>
        /// Starts as true, and SetFilter forces it back to true when none of the three checks is
        /// selected.
        /// </summary>
        protected bool _isCheckSafeStockFilter = true;
        protected bool _isDiffereceQty = true;

        /// <summary>
        /// Material numbers, not ids, taken from the MaterialFrom and MaterialTo filter entries; an
        /// empty string means no bound.
        /// </summary>
        protected string _startMaierialId = "";
        protected string _endMaierialId = "";

        /// <summary>
        /// Filter text with every "$$" removed, appended unchanged as the last condition in
        /// GetFilter.
        /// </summary>
        private string _supperFilter = "";

        #endregion
        #region 函数
        /// <summary>
        /// 设置动态反转列
        /// </summary>
        protected void SetDspInsteadColumns()
        {
            //设置缺省动态转换反查的字段
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            // A fresh dictionary is assigned before these adds, so a repeated call replaces the
            // map instead of failing on duplicate keys. Each id column is paired with the name or
            // number column shown in its place.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FSTOCKORGNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMATERIALTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKUNITID", "FSTOCKUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNUMBER");
        }
        /// <summary>
        /// 设置小数点控制字段
        /// </summary>
        protected void SetDecimalControl()
        {
            // Each entry ties a quantity column to the column holding its precision: base-unit
            // quantities use FBASEUNITPRE, stock-unit quantities use FSTOCKUNITPRE, and rates use
            // FDIFFERECEPRE. New entries must follow the same pairing.
            List<DecimalControlField> decimalControlFields = new List<DecimalControlField>();
            DecimalControlField decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FSafeBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FSafeStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FDiffereceBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FDiffereceStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FDiffereceRate";
            decimalControlField.DecimalControlFieldName = "FDIFFERECEPRE";
            decimalControlFields.Add(decimalControlField);

            // Purchase safety quantities follow the same base-unit and stock-unit precision rule.
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FPurSafeBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FPURSAFESTOCKQTY";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMinBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMinStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMinDiffereceBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMinDiffereceStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMinDiffereceRate";
            decimalControlField.DecimalControlFieldName = "FDIFFERECEPRE";
            decimalControlFields.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FPurMinBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FPurMinStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);

            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMaxBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMaxStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMaxDiffereceBaseQty";
            decimalControlField.DecimalControlFieldName = "FBASEUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMaxDiffereceStockQty";
            decimalControlField.DecimalControlFieldName = "FSTOCKUNITPRE";
            decimalControlFields.Add(decimalControlField);
            decimalControlField = new DecimalControlField();
            decimalControlField.ByDecimalControlFieldName = "FMaxDiffereceRate";
            decimalControlField.DecimalControlFieldName = "FDIFFERECEPRE";
            decimalControlFields.Add(decimalControlField);

            // The list replaces any earlier decimal-control setting rather than extending it.
            this.ReportProperty.DecimalControlFieldList = decimalControlFields;
        }

        /// <summary>
        /// Reads _startMaierialId, _endMaierialId and filterParameter, so SetFilter must have run
        /// first. For example, with only a start number "A01" the title becomes "A01（name） -- ",
        /// with the name taken from the same filter entry.
        /// </summary>
        protected ReportTitles BuildRptTitle(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            string materialScope = "";
            // Both bounds empty gives the localized "all" label. Any single bound switches to the
            // range form, which always contains " -- " even when one side is missing.
            if (_startMaierialId == "" && _endMaierialId == "")
            {
                materialScope = ResManager.LoadKDString("全部", "004098030004564", SubSystemType.SCM);//全部
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmpty(_startMaierialId))
                {
                    materialScope += _startMaierialId + "（" + this.getName(this.filterParameter.CustomFilter, "MaterialFrom") + "）";
                }
                materialScope += " -- ";
                if (!ObjectUtils.IsNullOrEmpty(_endMaierialId))
                {
                    materialScope += _endMaierialId + "（" + this.getName(this.filterParameter.CustomFilter, "MaterialTo") + "）";
                }
            }
            reportTitles.AddTitle("FMaterialScope", materialScope);
            return reportTitles;
        }

        /// <summary>
        /// Set by SetFilter and read again later by BuildRptTitle.
        /// </summary>
        protected FilterParameter filterParameter = null;
        protected void SetFilter(IRptParams filter)
        {
            this.filterParameter = filter.FilterParameter;
            // The text is trimmed and every "$$" removed before it is stored; an empty result adds
            // nothing in GetFilter.
            this._supperFilter = this.filterParameter.FilterString.Trim().Replace("$$", "");

            DynamicObject customFilter = this.filterParameter.CustomFilter;

            _stockOrgIds = Convert.ToString(customFilter["StockOrgId"]);
            _isCheckMaxStockFilter = Convert.ToBoolean(customFilter["FMaxStockCK"]);
            // Only the radio value "Qty", compared without case, selects the quantity threshold;
            // any other value, including empty, selects the rate.
            if (this._isCheckMaxStockFilter)
            {
                string strCkMaxStockCondition = Convert.ToString(customFilter["FRadioGroup1"]);
                if (StringUtils.EqualsIgnoreCase(strCkMaxStockCondition, "Qty"))
                {
                    _isMaxDiffereceQty = true;
                    _iMaxDiffereceQty = Convert.ToDecimal(customFilter["FMaxDiffereceQty"]);
                }
                else
                {
                    _isMaxDiffereceQty = false;
                    _iMaxDiffereceRate = Convert.ToDecimal(customFilter["FMaxDiffereceRate"]);
                }
            }

            _isCheckMinStockFilter = Convert.ToBoolean(customFilter["FMinStockCK"]);
            if (this._isCheckMinStockFilter)
            {
                string strCkMinStockCondition = Convert.ToString(customFilter["FRadioGroup2"]);
                if (StringUtils.EqualsIgnoreCase(strCkMinStockCondition, "Qty"))
                {
                    _isMinDiffereceQty = true;
                    _iMinDiffereceQty = Convert.ToDecimal(customFilter["FMinDiffereceQty"]);
                }
                else
                {
                    _isMinDiffereceQty = false;
                    _iMinDiffereceRate = Convert.ToDecimal(customFilter["FMinDiffereceRate"]);
                }
            }

            _isCheckSafeStockFilter = Convert.ToBoolean(customFilter["FSafeStockCK"]);
            // Makes sure at least one of the three checks is active, so the OR group built in
            // GetFilter is never empty.
            if (!this._isCheckMaxStockFilter && !this._isCheckMinStockFilter && !this._isCheckSafeStockFilter)
            {
                _isCheckSafeStockFilter = true;
            }
            if (this._isCheckSafeStockFilter)
            {
                string strCkStockCondition = Convert.ToString(customFilter["RadioGroup"]);
                if (StringUtils.EqualsIgnoreCase(strCkStockCondition, "Qty"))
                {
                    _isDiffereceQty = true;
                    _iDiffereceQty = Convert.ToDecimal(customFilter["DiffereceQty"]);
                }
                else
                {
                    _isDiffereceQty = false;
                    _iDiffereceRate = Convert.ToDecimal(customFilter["DiffereceRate"]);
                }
            }

            // getCode returns "" rather than null when the material entry is missing or blank,
            // which BuildRptTitle's empty-string test relies on.
            _startMaierialId = getCode(this.filterParameter.CustomFilter, "MaterialFrom");
            _endMaierialId = getCode(this.filterParameter.CustomFilter, "MaterialTo");
            _isShowForbidMaterial = Convert.ToBoolean(this.filterParameter.CustomFilter["ShowForbidMaterial"]);
        }


        /// <summary>
        /// Builds the condition in a fixed order: the org list, then the OR group of stock checks,
        /// the material range, the forbid status and finally the extra filter. For example, safety
        /// by quantity 0 plus max by rate 10 gives "(FISENABLESAFESTOCK='1' AND
        /// FDiffereceBaseQty&lt;0) OR (FISENABLEMAXSTOCK='1' AND FMaxDiffereceRate&gt;=10)" inside
        /// the AND group.
        /// </summary>
        protected string GetFilter()
        {
            string filterStr = "";
            filterStr = string.Format(@" FSTOCKORGID IN ({0}) ", ToIdList(this._stockOrgIds));
            string strWhere1 = "";
            string strOr = "";
            if (_isCheckSafeStockFilter)
            {
                if (_isDiffereceQty)
                {
                    strWhere1 = string.Format("(FISENABLESAFESTOCK='1' AND FDiffereceBaseQty<{0}) ", _iDiffereceQty);
                }
                else
                {
                    strWhere1 = string.Format("(FISENABLESAFESTOCK='1' AND FDiffereceRate<{0}) ", _iDiffereceRate);
                }
                // strOr stays empty until the first clause is written, so the first condition
                // never starts with OR.
                strOr = " OR ";
            }
            if (_isCheckMaxStockFilter)
            {
                if (_isMaxDiffereceQty)
                {
                    // Max-stock checks match values at or above the threshold, while safety and
                    // min checks match values below it.
                    strWhere1 += string.Format("{0}(FISENABLEMAXSTOCK='1' AND FMaxDiffereceBaseQty>={1}) ", strOr, _iMaxDiffereceQty);
                }
                else
                {
                    strWhere1 += string.Format("{0}(FISENABLEMAXSTOCK='1' AND FMaxDiffereceRate>={1}) ", strOr, _iMaxDiffereceRate);
                }
                strOr = " OR ";
            }
            if (_isCheckMinStockFilter)
            {
                if (_isMinDiffereceQty)
                {
                    strWhere1 += string.Format("{0}(FISENABLEMINSTOCK='1' AND FMinDiffereceBaseQty<{1}) ", strOr, _iMinDiffereceQty);
                }
                else
                {
                    strWhere1 += string.Format("{0}(FISENABLEMINSTOCK='1' AND FMinDiffereceRate<{1}) ", strOr, _iMinDiffereceRate);
                }
                strOr = " OR ";
            }
            filterStr += string.Format(" AND ({0}) ", strWhere1);

            if (!string.IsNullOrWhiteSpace(_startMaierialId))
            {
                // Material bounds compare numbers as strings and include both ends; single quotes
                // are doubled before the value goes into the SQL literal.
                filterStr += string.Format(" AND FMaterialNumber>='{0}' ", _startMaierialId.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_endMaierialId))
            {
                filterStr += string.Format(" AND FMaterialNumber<='{0}' ", _endMaierialId.Replace("'", "''"));
            }
            if (!_isShowForbidMaterial)
            {
                filterStr += " AND FFORBIDSTATUS='A' ";
            }
            if (!string.IsNullOrWhiteSpace(_supperFilter))
            {
                filterStr += string.Format(" AND {0} ", _supperFilter);
            }
            return filterStr;
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only parts that parse as long, so "1, 2,x"
        /// becomes "1,2". Null or whitespace input is returned unchanged.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrWhiteSpace(ids))
            {
                return ids;
            }
            long id;
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out id)).ToArray());
        }

        protected string getName(DynamicObject dy, string key)
        {
            return getElementInKey(dy, key, "Name");
        }

        protected string getCode(DynamicObject dy, string key)
        {
            return getElementInKey(dy, key, "Number");
        }

        /// <summary>
        /// Returns "" when the container is null, when the key's value is null, blank or not a
        /// DynamicObject, or when the named property is null or blank. Otherwise it returns the
        /// property's string form.
        /// </summary>
        protected string getElementInKey(DynamicObject dy, string key, string pointName)
        {
            DynamicObject materialObj = null;
            if (dy != null && dy[key] != null && !String.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                materialObj = dy[key] as DynamicObject;
            }
            if (materialObj != null && materialObj[pointName] != null && !String.IsNullOrWhiteSpace(materialObj[pointName].ToString()))
            {
                return materialObj[pointName].ToString();
            }
            return "";
        }

        protected void DropSessionTemp(string tableName)
        {
            // A blank name makes no drop call at all.
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                DBUtils.DropSessionTemplateTable(base.Context, tableName);
            }
        }
        #endregion


    }
}
