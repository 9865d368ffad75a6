/*
 * Loads the round-balance settings for a report control and answers per-sheet lookups against
 * them. Assigning SourceGARTEDOR runs Init, which loads setting records for the report's FRptID.
 * If there are none, it loads the sample report's records and moves their ReportId and SheetId
 * onto this report's sheets. Records are then indexed by SheetId. Sheets without a record get a
 * copy of the record of the lowest-indexed sheet that has one. The getters read one field from a
 * sheet's record and return 0, false or empty when the sheet or the field is missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;

using Kingdee.BOS.WinForm.GARTEDOR20Lib;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.RoundBalance
{
    public class RoundBalanceParam
    {
        private ReportCtl _sourceGARTEDOR = null;

        /// <summary>
        /// Maps a sheet id string to its settings record. It stays null until Init finds records,
        /// and HaveParam treats null as having no settings.
        /// </summary>
        private IDictionary<string, DynamicObject> _dctProfile = null;

        public ReportCtl SourceGARTEDOR
        {
            get
            {
                return this._sourceGARTEDOR;
            }
            set
            {
                this._sourceGARTEDOR = value;
                // Every assignment reloads the settings from the service, even if the same control
                // is assigned again.
                Init();
            }
        }



        private void Init()
        {
            if (this._sourceGARTEDOR == null)
            {
                return;
            }


            BusinessDataServiceProxy proxy = new BusinessDataServiceProxy();
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FReportId='{0}'", this._sourceGARTEDOR.FRptID));

            // The null second argument is passed unchanged; the filter limits the records to those
            // whose FReportId matches the report.
            DynamicObject[] objs = proxy.Load("GARTEDOR_RoundBalanceSetting", null, filter);
            if (objs == null || objs.Length == 0)
            {
                //加载样本的结转参数方案
                filter = OQLFilter.CreateHeadEntityFilter(string.Format("FReportId='{0}'", this._sourceGARTEDOR.FSampleID));
                objs = proxy.Load("GARTEDOR_RoundBalanceSetting", null, filter);

                if (objs != null && objs.Length > 0)
                {
                    //更新区域id
                    IEnumerable<DynamicObject> query = null;
                    DynamicObject item = null;

                    foreach (GARTEDORWorkSheet sheet in this._sourceGARTEDOR.Sheets)
                    {
                        if (sheet.FSheetID != Guid.Empty)
                        {
                            // A sample record belongs to the sheet whose FSampleSheetID equals the
                            // record's SheetId. Sheets with an empty FSheetID are skipped, so
                            // their sample records keep the sample ids.
                            query = objs.Where(item_0 => item_0["SheetId"].ToString().Equals(sheet.FSampleSheetID.ToString()));
                            if (query.Count() != 0)
                            {
                                // Only the first matching record is rewritten; any other matches
                                // keep the sample sheet id.
                                item = query.First();

                                item["ReportId"] = this._sourceGARTEDOR.FRptID.ToString();
                                item["SheetId"] = sheet.FSheetID.ToString();
                            }
                        }
                    }
                }
            }


            if (objs == null || objs.Length == 0)
            {
                return;
            }

            string sheetId = string.Empty;
            _dctProfile = new Dictionary<string, DynamicObject>();
            foreach (DynamicObject obj in objs)
            {
                // Records with an empty SheetId are ignored, and for a duplicate SheetId the first
                // record is kept.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj["SheetId"]))
                {
                    sheetId = obj["SheetId"].ToString();
                    if (!this._dctProfile.ContainsKey(sheetId))
                    {
                        this._dctProfile.Add(sheetId, obj);
                    }
                }

            }

            //为新建的序时页填空参数
            if (this._dctProfile.Count != 0)
            {
                // Keyed by FIndex, so two sheets with the same index make Add throw.
                Dictionary<int, string> sheetIndexDict = new Dictionary<int, string>();
                foreach (GARTEDORWorkSheet sheet in this.SourceGARTEDOR.Sheets)
                {
                    sheetIndexDict.Add(sheet.FIndex, sheet.FSheetID.ToString());
                }

                // Orders sheets by index and keeps those with a record. For example, with sheets
                // at indexes 0, 1 and 2 where only 1 and 2 have records, the record of sheet 1
                // becomes the template.
                var query = from kv in sheetIndexDict orderby kv.Key where this._dctProfile.ContainsKey(kv.Value) select kv;

                DynamicObject firstExit = query.Select(item => _dctProfile[item.Value]).FirstOrDefault();//第一个是containsKey通过，所以select到的第一个一定是存在的
                // Null when records exist but none matches a sheet of this control, so no defaults
                // are filled in.
                if (firstExit == null)
                {
                    return;
                }

                foreach (KeyValuePair<int, string> kv in sheetIndexDict)
                {
                    if (!this._dctProfile.ContainsKey(kv.Value))
                    {
                        // The new record copies every property of the template, so the new sheet
                        // inherits its amount unit, digits and RoundBySetedItem.
                        DynamicObject dyNew = new DynamicObject(firstExit.DynamicObjectType);
                        foreach (DynamicProperty p in firstExit.DynamicObjectType.Properties)
                        {
                            dyNew[p.Name] = firstExit[p.Name];
                        }

                        dyNew["SheetId"] = kv.Value;
                        // Copied sheets do not round by unlocked cells and have no balance
                        // formula.
                        dyNew["RoundByUnlocked"] = false;
                        dyNew["BalFormula"] = string.Empty;
                        this._dctProfile.Add(kv.Value, dyNew);
                    }
                }
            }
        }

        public bool HaveParam(string sheetId)
        {
            if (this._dctProfile == null || this._dctProfile.Count == 0)
                return false;

            return this._dctProfile.ContainsKey(sheetId);
        }

        public long GetCurrencyUnitId(string sheetId)
        {
            if (!HaveParam(sheetId))
                return 0;

            string field = "AmountUnitId";
            // AmountUnitId holds a referenced record, and its Id is returned; 0 means no unit is
            // set.
            DynamicObject itemUnit = this._dctProfile[sheetId][field] as DynamicObject;
            if (itemUnit == null)
                return 0;

            return Convert.ToInt64(itemUnit["Id"]);
        }

        public Int32 GetDecimalDigit(string sheetId)
        {
            if (!HaveParam(sheetId))
                return 0;

            string field = "DecimalDigits";
            object value = this._dctProfile[sheetId][field];
            if (value == null)
                return 0;

            // The value is parsed through its text, so text that is not a number makes Convert
            // throw.
            return Convert.ToInt32(value.ToString());
        }

        public string GetBalFormula(string sheetId)
        {
            if (!HaveParam(sheetId))
                return string.Empty;

            string field = "BalFormula";
            object obj = this._dctProfile[sheetId][field];
            if (obj == null)
                return string.Empty;

            return obj.ToString();
        }

        public bool GetRoundBySetedItem(string sheetId)
        {
            if (!HaveParam(sheetId))
                return false;

            string field = "RoundBySetedItem";
            object obj = this._dctProfile[sheetId][field];
            if (obj == null)
                return false;

            // Uses the stored value as a boolean; null has already been mapped to false.
            return Convert.ToBoolean(obj);
        }

        public bool GetRoundByUnlocked(string sheetId)
        {
            if (!HaveParam(sheetId))
                return false;

            string field = "RoundByUnlocked";
            object obj = this._dctProfile[sheetId][field];
            if (obj == null)
                return false;

            return Convert.ToBoolean(obj);
        }
    }
}
