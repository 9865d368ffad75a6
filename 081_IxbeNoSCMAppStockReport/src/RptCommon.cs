/*
 * Builds display text and temporary data for stock reports. GetAuxPropExtValues and
 * GetStockLocExtValues fill the caches the caller passes in, which hold flex definitions from
 * GetFlexValues and loaded records by id. They turn each filled flex field into text with
 * GetFlexFormatter, using a format code and a separator read through GetStockParameter. The static
 * _flexValueToFiled map, built by GetBaseFlexValuesKey for the current database, is shared by
 * every caller. GetTraceHSInivBalDataTable creates a result table and, for each organization and
 * accounting row, copies balance rows from the start period given by GetTrackStartPeriod.
 * ClearTableData and GetSumField support report temp tables and grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.SCM;
using static IxbeNo.Core.SCM.Common;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Holds only static members. Its only shared state is the _flexValueToFiled map.
    /// </summary>
    public class RptCommon
    {
        /// <summary>
        /// Keys are ctx.DBId joined to a flex number. Key holds the name property and Value the
        /// number property of the referenced form. A rebuild replaces the whole map, so it holds
        /// one database's entries at a time.
        /// </summary>
        private static Dictionary<string, KeyValuePair<string, string>> _flexValueToFiled = null;
        /// <summary>
        /// </summary>
        /// <param name="type">0-Stock 1-AuxProp</param>
        public static Dictionary<string, KeyValuePair<string, string>> GetFlexValues(Context ctx, int type = 0)
        {
            // Keyed by FFLEXNUMBER. A second approved row with the same flex number makes Add
            // throw ArgumentException.
            Dictionary<string, KeyValuePair<string, string>> flexValues = new Dictionary<string, KeyValuePair<string, string>>();

            // Type 0 reads stock-location flex definitions ordered by FID. Any other type reads
            // auxiliary-property definitions ordered by number. Only rows with status 'C' and a
            // non-blank flex number are read. The name comes through a LEFT JOIN on the user's
            // locale, so a missing translation gives DBNull, which turns into an empty string.
            string sql = type == 0 ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue,LF.FNUMBER AS FlexNumber
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ",
                                                   ctx.UserLocale.LCID)
                                                : string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue,LF.FNUMBER AS FlexNumber
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ",
                                                   ctx.UserLocale.LCID);

            using (var reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    // Each entry maps to a pair of (definition number, localized name), which
                    // GetFlexFormatter receives as flexNumber and flexValue.
                    flexValues.Add(reader["FKey"].ToString(),
                        new KeyValuePair<string, string>(reader["FlexNumber"].ToString(),
                            reader["FlexValue"].ToString()));
                }
                reader.Close();
            }
            return flexValues;
        }

        /// <summary>
         /// 辅助属性字段附加数据值
         /// </summary>
         /// <param name="auxPropValues">key:FFLEXNUMBER ,value:辅助属性编码,辅助属性名称</param>
         /// <param name="flexMetadata">引用的s_flexsitemdetailv表单元数据</param>
         /// <param name="iserver">视图服务</param>
         /// <param name="auxPropDatas">已读取的辅助属性值缓存,key为辅助属性id</param>
         /// <param name="axupropId">当前辅助属性值id</param>
        public static string GetAuxPropExtValues(Context ctx, FormMetadata flexMetadata, IViewService iserver,
            ref Dictionary<string, KeyValuePair<string, string>> auxPropValues,
            ref Dictionary<long, DynamicObject> auxPropDatas,
            long axupropId)
        {
            // Loads the auxiliary-property definitions (type 1) into the caller's variable only
            // once. Later calls that pass the same variable back skip the query.
            if (auxPropValues == null)
            {
                auxPropValues = RptCommon.GetFlexValues(ctx, 1);
            }

            // The metadata and view service are not ref parameters. A caller that passes null
            // reloads BD_FLEXSITEMDETAILV on every call. When metadata is supplied, the iserver
            // passed in is used as is.
            if (flexMetadata == null)
            {
                var metaService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMetaDataService>(ctx);
                flexMetadata = (FormMetadata)metaService.Load(ctx, "BD_FLEXSITEMDETAILV", true);
                iserver = Kingdee.BOS.Contracts.ServiceFactory.GetService<IViewService>(ctx);
            }

            // The format code selects parts by digit. With the default "2,4", each segment becomes
            // "definition name:data value".
            string auxPropValuesFormatter = RptCommon.GetStockParameter(ctx, "AuxPropFormatter", "2,4");
            string split = GetStockParameter(ctx, "AuxPropSplit", ";");
            List<string> auxPropDataDescs = new List<string>();
            // A non-positive id or an empty definition list adds one empty entry, so the join and
            // the return value are both "".
            if (axupropId > 0 && auxPropValues.Count > 0)
            {
                DynamicObject auxPropData = null;

                // A cached null value also leads to a reload below, because only a non-null record
                // counts as cached.
                auxPropDatas.TryGetValue(axupropId, out auxPropData);

                if (auxPropData == null)
                {
                    // The record is loaded through the view service and stored in the caller's
                    // cache under its id, so later rows with the same id reuse it.
                    auxPropData = iserver.LoadSingle(ctx, axupropId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    if (auxPropDatas.ContainsKey(axupropId))
                    {
                        auxPropDatas[axupropId] = auxPropData;
                    }
                    else
                    {
                        auxPropDatas.Add(axupropId, auxPropData);
                    }
                }

                var areakey = ctx.DBId;
                // The static map is rebuilt when it is empty or when no key starts with the
                // current DBId. If the rebuild finds nothing for this database, the rebuild runs
                // again on every call.
                if (_flexValueToFiled == null)
                { 
                    _flexValueToFiled = GetBaseFlexValuesKey(ctx, areakey);
                }
                else
                {
                    var key = _flexValueToFiled.Keys.FirstOrDefault(p => p.StartsWith(areakey));
                    if(string.IsNullOrEmpty(key))
                    {
                        _flexValueToFiled = GetBaseFlexValuesKey(ctx, areakey);
                    }
                }

                // One segment is produced per definition whose field exists on the record and
                // holds a usable value. Segments appear in the order of the definition keys.
                foreach (var flex in auxPropValues.Keys)
                {
                    // Drops the first character of the flex number to get the record's property
                    // name. For example, key "FX" gives property "X".
                    var filed = flex.Substring(1, flex.Length - 1);

                    if (auxPropData.DynamicObjectType.Properties.ContainsKey(filed))
                    {
                        if (auxPropData[filed] != null)
                        {
                            if (auxPropData[filed] is DynamicObject)
                            {
                                //DynamicObject字段提取显示值，优先Name字段
                                if (((DynamicObject) auxPropData[filed]).DynamicObjectType.Properties.ContainsKey("Name"))
                                {
                                    // The first displayed part defaults to the referenced object's
                                    // "Name". When the static map knows this flex number, it uses
                                    // the number property of the value source form, so fDataNumber
                                    // shows the object's number and fDataValue its name.
                                    var value = "Name";
                                    if(_flexValueToFiled.ContainsKey(areakey+flex))
                                    {
                                        var v = _flexValueToFiled[areakey + flex];
                                        value = v.Value;
                                    }
                                    var dataValueOrName = GetFlexFormatter(auxPropValuesFormatter,
                                                                             auxPropValues[flex].Key,
                                                                             auxPropValues[flex].Value,
                                                                             ((DynamicObject)auxPropData[filed])[value].ToString(),
                                                                             ((DynamicObject)auxPropData[filed])["Name"].ToString());
                                    auxPropDataDescs.Add(dataValueOrName);
                                }
                                else if (((DynamicObject)auxPropData[filed]).DynamicObjectType.Properties.ContainsKey("FDataValue"))
                                {
                                    var dataValue = GetFlexFormatter(auxPropValuesFormatter,
                                                                     auxPropValues[flex].Key,
                                                                     auxPropValues[flex].Value,
                                                                     ((DynamicObject)auxPropData[filed])["FNumber"].ToString(),
                                                                     ((DynamicObject)auxPropData[filed])["FDataValue"].ToString());
                                    auxPropDataDescs.Add(dataValue);
                                }
                                else
                                {
                                    //DynamicObject字段提取显示值 FNumber:DataValue
                                    var dataValue = GetFlexFormatter(auxPropValuesFormatter,
                                                                     auxPropValues[flex].Key,
                                                                     auxPropValues[flex].Value,
                                                                     ((DynamicObject)auxPropData[filed])["FNumber"].ToString(),
                                                                     ((DynamicObject)auxPropData[filed])["DataValue"].ToString());
                                    auxPropDataDescs.Add(dataValue);
                                }
                            }
                            else if (auxPropData[filed] is bool)
                            {
                                // A boolean is shown as the localized yes or no text.
                                // isManualEntry is true because there is no data number, which
                                // also drops the "/" separator.
                                string dataValue = Convert.ToBoolean(auxPropData[filed]) ? ResManager.LoadKDString("是", "004021030005806", SubSystemType.SCMCOMMON) : ResManager.LoadKDString("否", "004021030005809", SubSystemType.SCMCOMMON);
                                var dataValueOrName = GetFlexFormatter(auxPropValuesFormatter,
                                                                       auxPropValues[flex].Key,
                                                                       auxPropValues[flex].Value,
                                                                       "", dataValue, true);
                                auxPropDataDescs.Add(dataValueOrName);
                            }
                            else if (!string.IsNullOrWhiteSpace(auxPropData[filed].ToString()))
                            {
                                // Any other non-blank scalar is shown through ToString with no
                                // data number. Whitespace-only values produce no segment.
                                var dataValueOrName = GetFlexFormatter(auxPropValuesFormatter,
                                                                       auxPropValues[flex].Key,
                                                                       auxPropValues[flex].Value,
                                                                       "", auxPropData[filed].ToString(), true);
                                auxPropDataDescs.Add(dataValueOrName);
                            }
                        }
                    }
                }
            }
            else
            {
                auxPropDataDescs.Add("");
            }

            var auxPropValueDesc = string.Join(split, auxPropDataDescs);

            // The separator is also added after the last segment. With ";", segments "A:1" and
            // "B:2" give "A:1;B:2;", and an empty join stays "".
            return auxPropValueDesc.Length > 0 ? string.Format("{0}{1}", auxPropValueDesc, split) : auxPropValueDesc;
        }
        /// <summary>
        /// 仓位附加数据值
        /// </summary>
        /// <param name="stockLocValues">key:FFLEXNUMBER ,value:仓位编码,仓位名称</param>
        /// <param name="flexStockLocMetadata">引用的BD_FLEXVALUESDETAIL表单元数据</param>
        /// <param name="iserver">视图服务</param>
        /// <param name="stockLocDatas">已读取的仓位值缓存,key为仓位id</param>
        /// <param name="stockLocId">当前仓位id</param>
        public static string GetStockLocExtValues(Context ctx, FormMetadata flexStockLocMetadata, IViewService iserver,
            ref Dictionary<string, KeyValuePair<string, string>> stockLocValues,
            ref Dictionary<long, DynamicObject> stockLocDatas,
            long stockLocId)
        {
            // Loads the stock-location definitions (type 0) only when the caller's variable is
            // null. Later calls reuse them.
            if (stockLocValues == null)
            {
                stockLocValues = RptCommon.GetFlexValues(ctx);
            }

            // Loads the BD_FLEXVALUESDETAIL metadata and a view service for this call only,
            // because neither is a ref parameter.
            if (flexStockLocMetadata == null)
            {
                var metaService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMetaDataService>(ctx);
                flexStockLocMetadata = (FormMetadata)metaService.Load(ctx, "BD_FLEXVALUESDETAIL", true);
                iserver = Kingdee.BOS.Contracts.ServiceFactory.GetService<IViewService>(ctx);
            }

            // Uses separate parameters, FlexFormatter and FlexSplit, from the auxiliary-property
            // ones, with the same defaults "2,4" and ";".
            string flexFormatter = RptCommon.GetStockParameter(ctx, "FlexFormatter", "2,4");
            string split = RptCommon.GetStockParameter(ctx, "FlexSplit", ";");
            List<string> stockLocDataDescs = new List<string>();
            // A non-positive id or no definitions gives the single empty entry, so the method
            // returns "".
            if (stockLocId > 0 && stockLocValues.Count > 0)
            {
                DynamicObject stockLocData = null;
                stockLocDatas.TryGetValue(stockLocId, out stockLocData);

                if (stockLocData == null)
                {
                    stockLocData = iserver.LoadSingle(ctx, stockLocId,
                                                      flexStockLocMetadata.BusinessInfo.GetDynamicObjectType());
                    // The indexer adds or overwrites, so a cached null entry is replaced by the
                    // loaded record.
                    stockLocDatas[stockLocId] = stockLocData;
                }

                // Holds only the latest segment. The returned text is built from
                // stockLocDataDescs.
                string newStockLocDataDesc = "";
                foreach (var flex in stockLocValues.Keys)
                {
                    var filed = flex.Substring(1, flex.Length - 1);

                    if (stockLocData.DynamicObjectType.Properties.ContainsKey(filed))
                    {
                        if (stockLocData[filed] != null)
                        {
                            if (stockLocData[filed] is DynamicObject)
                            {
                                //DynamicObject字段提取显示值，优先Name字段
                                if (((DynamicObject)stockLocData[filed]).DynamicObjectType.Properties.ContainsKey("Name"))
                                {
                                    // Unlike the auxiliary-property path, referenced objects here
                                    // always show their "Number" and "Name" properties. The static
                                    // map is not consulted.
                                    newStockLocDataDesc = GetFlexFormatter(flexFormatter,
                                                                           stockLocValues[flex].Key,
                                                                           stockLocValues[flex].Value,
                                                                           ((DynamicObject)stockLocData[filed])["Number"].ToString(),
                                                                           ((DynamicObject)stockLocData[filed])["Name"].ToString());
                                    stockLocDataDescs.Add(newStockLocDataDesc);
                                }
                                else if (((DynamicObject)stockLocData[filed]).DynamicObjectType.Properties.ContainsKey("FDataValue"))
                                {
                                    newStockLocDataDesc = GetFlexFormatter(flexFormatter,
                                                                           stockLocValues[flex].Key,
                                                                           stockLocValues[flex].Value,
                                                                           ((DynamicObject)stockLocData[filed])["FNumber"].ToString(),
                                                                           ((DynamicObject)stockLocData[filed])["FDataValue"].ToString());
                                    stockLocDataDescs.Add(newStockLocDataDesc);
                                }
                                else
                                {
                                    //DynamicObject字段提取显示值,FNumber:DataValue
                                    newStockLocDataDesc = GetFlexFormatter(flexFormatter,
                                                                           stockLocValues[flex].Key,
                                                                           stockLocValues[flex].Value,
                                                                           ((DynamicObject)stockLocData[filed])["FNumber"].ToString(),
                                                                           ((DynamicObject)stockLocData[filed])["DataValue"].ToString());
                                    stockLocDataDescs.Add(newStockLocDataDesc);
                                }
                            }
                            else if (stockLocData[filed] is bool)
                            {
                                // Booleans become the localized yes or no text, with no data
                                // number and no "/" before the value.
                                string dataValue = Convert.ToBoolean(stockLocData[filed]) ? ResManager.LoadKDString("是", "004021030005806", SubSystemType.SCMCOMMON) : ResManager.LoadKDString("否", "004021030005809", SubSystemType.SCMCOMMON);
                                newStockLocDataDesc = GetFlexFormatter(flexFormatter,
                                                                       stockLocValues[flex].Key,
                                                                       stockLocValues[flex].Value,
                                                                       "", dataValue, true);
                                stockLocDataDescs.Add(newStockLocDataDesc);
                            }
                            else if (!string.IsNullOrWhiteSpace(stockLocData[filed].ToString()))
                            {
                                //无法获取DataValueType来提取DataValue值,直接ToString显示
                                newStockLocDataDesc = GetFlexFormatter(flexFormatter,
                                                                       stockLocValues[flex].Key,
                                                                       stockLocValues[flex].Value,
                                                                       "", stockLocData[filed].ToString(), true);
                                stockLocDataDescs.Add(newStockLocDataDesc);
                            }
                        }
                    }
                }
            }
            else
            {
                stockLocDataDescs.Add("");
            }

            var stockLocDesc = string.Join(split, stockLocDataDescs);

            // Same joining rule as the auxiliary-property path: segments separated by split, with
            // one more split at the end when the text is not empty.
            return stockLocDesc.Length > 0 ? string.Format("{0}{1}", stockLocDesc, split) : stockLocDesc;
        }

        /// <summary>
        /// Maps each value-type-0 auxiliary property to its value source form's name and number
        /// property names. The key is the database id prefix joined to the flex number.
        /// </summary>
        private static Dictionary<string, KeyValuePair<string, string>> GetBaseFlexValuesKey(Context ctx, string areakey)
        {
            var metaService = ServiceHelper.GetService<IMetaDataService>();
            string sql = @"SELECT LF.FFLEXNUMBER ,
                                     LF.FVALUESOURCE
                             FROM    T_BD_FLEXAUXPROPERTY LF
                             WHERE   LF.FVALUETYPE = 0 ";

            // The query has no status filter, unlike GetFlexValues, so every value-type-0 row is
            // considered.
            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, sql);
            var res = new Dictionary<string, KeyValuePair<string, string>>();

            // An empty result gives an empty map. GetAuxPropExtValues then uses "Name" for every
            // flex.
            if (objs == null || objs.Count() <= 0)
            {
                return res;
            }
            foreach (var obj in objs)
            {
                //编码相同的辅助属性避免构建
                if (res.Keys.Contains(areakey + obj["FFLEXNUMBER"].ToString()))
                    continue;
                // Loads the form named in FVALUESOURCE. A form with no number or name field key is
                // skipped.
                var formMetadata = metaService.Load(ctx, obj["FVALUESOURCE"].ToString(), true) as FormMetadata;
                if (formMetadata == null || formMetadata.BusinessInfo.GetForm().NumberFieldKey.IsNullOrEmpty() || formMetadata.BusinessInfo.GetForm().NameFieldKey.IsNullOrEmpty())
                { //业务对象元数据为空 或编码值名称对应值为空
                    continue;
                }
                var fieldNum = formMetadata.BusinessInfo.GetField(formMetadata.BusinessInfo.GetForm().NumberFieldKey);
                var fieldName = formMetadata.BusinessInfo.GetField(formMetadata.BusinessInfo.GetForm().NameFieldKey);
                // The number and name keys must both resolve to fields, or the flex gets no entry.
                if (fieldNum == null || fieldName == null)
                { //值类型数据相关的编码值 名称值 属性为空
                    continue;
                }
                // The pair stores the name property first and the number property second.
                // GetAuxPropExtValues reads Value, which is the number property.
                res.Add(areakey + obj["FFLEXNUMBER"].ToString(), new KeyValuePair<string, string>(fieldName.PropertyName, fieldNum.PropertyName));
            }

            return res;
        }


        /// <summary>
        /// Reads one STK_StockParameter entry from the system profile for organization 0.
        /// </summary>
        public static string GetStockParameter(Context ctx, string param, string defaultValue)
        {
            var cservice = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(ctx);

            string formatter = cservice.GetSystemProfile(ctx, 0, "STK_StockParameter", param, "").ToString().Trim();

            // A blank or whitespace-only setting falls back to defaultValue. Surrounding spaces
            // were already trimmed.
            formatter = string.IsNullOrWhiteSpace(formatter) ? defaultValue : formatter;

            return formatter;
        }

        /// <summary>
        /// The digits 1 to 4 in formatter choose the definition number, definition name, data
        /// number and data value. Contains only tests whether each digit is present, so order and
        /// other characters do not matter: "4,2" acts like "2,4".
        /// </summary>
        public static string GetFlexFormatter(string formatter, string flexNumber, string flexValue, string fDataNumber, string fDataValue, bool isManualEntry = false)
        {
            // For manual entries the data number is empty, so the "/" between number and value is
            // dropped.
            string strbeforeValue = isManualEntry ? "" : "/";
            if (formatter.Contains("1") && formatter.Contains("2") && formatter.Contains("3") && formatter.Contains("4"))
            {
                // With all four digits, "C1", "Color", "R" and "Red" give "C1/Color:R/Red". As a
                // manual entry with an empty data number, the result is "C1/Color:Red".
                return string.Format("{0}/{1}:{2}{3}{4}", flexNumber, flexValue, fDataNumber, strbeforeValue, fDataValue);
            }
            if (!formatter.Contains("1") && formatter.Contains("2") && formatter.Contains("3") && formatter.Contains("4"))
            {
                return string.Format("{0}:{1}{2}{3}", flexValue, fDataNumber, strbeforeValue, fDataValue);
            }
            if (formatter.Contains("1") && !formatter.Contains("2") && formatter.Contains("3") && formatter.Contains("4"))
            {
                return string.Format("{0}:{1}{2}{3}", flexNumber, fDataNumber, strbeforeValue, fDataValue);
            }
            if (formatter.Contains("1") && formatter.Contains("2") && !formatter.Contains("3") && formatter.Contains("4"))
            {
                // When the data number is left out, the value follows the colon directly and
                // strbeforeValue is not used.
                return string.Format("{0}/{1}:{2}", flexNumber, flexValue, fDataValue);
            }
            if (formatter.Contains("1") && formatter.Contains("2") && formatter.Contains("3") && !formatter.Contains("4"))
            {
                return string.Format("{0}/{1}:{2}", flexNumber, flexValue, fDataNumber);
            }
            if (formatter.Contains("1") && formatter.Contains("2") && !formatter.Contains("3") && !formatter.Contains("4"))
            {
                return string.Format("{0}/{1}", flexNumber, flexValue);
            }
            if (formatter.Contains("1") && !formatter.Contains("2") && formatter.Contains("3") && !formatter.Contains("4"))
            {
                return string.Format("{0}:{1}", flexNumber, fDataNumber);
            }
            if (formatter.Contains("1") && !formatter.Contains("2") && !formatter.Contains("3") && formatter.Contains("4"))
            {
                return string.Format("{0}:{1}", flexNumber, fDataValue);
            }
            if (!formatter.Contains("1") && formatter.Contains("2") && formatter.Contains("3") && !formatter.Contains("4"))
            {
                return string.Format("{0}:{1}", flexValue, fDataNumber);
            }
            if (!formatter.Contains("1") && formatter.Contains("2") && !formatter.Contains("3") && formatter.Contains("4"))
            {
                return string.Format("{0}:{1}", flexValue, fDataValue);
            }
            if (!formatter.Contains("1") && !formatter.Contains("2") && formatter.Contains("3") && formatter.Contains("4"))
            {
                // Only data parts: "R/Red", or just "Red" for a manual entry.
                return string.Format("{0}{1}{2}", fDataNumber, strbeforeValue, fDataValue);
            }
            if (formatter.Contains("1") && !formatter.Contains("2") && !formatter.Contains("3") && !formatter.Contains("4"))
            {
                return flexNumber;
            }
            if (!formatter.Contains("1") && formatter.Contains("2") && !formatter.Contains("3") && !formatter.Contains("4"))
            {
                return flexValue;
            }
            if (!formatter.Contains("1") && !formatter.Contains("2") && formatter.Contains("3") && !formatter.Contains("4"))
            {
                return fDataNumber;
            }
            if (!formatter.Contains("1") && !formatter.Contains("2") && !formatter.Contains("3") && formatter.Contains("4"))
            {
                return fDataValue;
            }
            // A code with none of the digits 1 to 4 gives an empty segment, which still takes a
            // place between separators.
            return "";
        }

        /// <summary>
        /// 追溯最近核算期的期初余额数据到临时表
        /// </summary>
        /// <param name="stkOrgAcctPeriods">库存组织：核算体系，核算方法字段；FSTOCKORGID,FACCTSYSTEMID,FACCTPOLICYID </param>
        /// <param name="periodCount">回溯期间数量</param>
        public static int GetTraceHSInivBalDataTable(
            Context ctx, List<long> stcokOrgIds,
            DynamicObjectCollection stkOrgAcctPeriods,
            string tmpDataTable, string tmpMatField,
            bool isEnd, int periodCount,
            string resultTableName)
        {
            //创建临时表
            string createSQL
                = string.Format(@"CREATE TABLE {0} (FSTRPERIOD VARCHAR(10),
FSTOCKORGID INT NOT NULL DEFAULT(0),
FMATERIALID INT,
FCARGOOWNERTYPE VARCHAR(36),
FCARGOOWNERID INT,
FSTOCKID INT,
FAMOUNT DECIMAL(23,10),
FQTY  DECIMAL(23,10),
FACCTSYSTEMID INT NOT NULL DEFAULT(0),
FACCTPOLICYID INT NOT NULL DEFAULT(0),
FYEAR INT NOT NULL DEFAULT(0),
FPERIOD INT NOT NULL DEFAULT(0)
)", resultTableName);
            // Creates resultTableName before any insert. The statement fails if a table with that
            // name already exists.
            DBUtils.Execute(ctx, createSQL);

            // Totals the affected rows over every insert. The method returns this count.
            int n = 0;
            // When split tables are enabled, the balance source comes from a SQL fragment built
            // per organization and accounting row, and the period range is passed to that builder.
            // Otherwise a fixed union with an explicit period filter is used.
            if (FINSplitTableCommon.EnableSplitTable(ctx))
            {
                if (stkOrgAcctPeriods != null && stkOrgAcctPeriods.Count() > 0)
                {
                    // These are the balance columns the insert reads through alias I, plus
                    // FENDINITKEY, passed to the split-table builder.
                    List<string> selectCols = new List<string>();
                    selectCols.Add("FAMOUNT");
                    selectCols.Add("FQTY");
                    selectCols.Add("FDIMEENTRYID");
                    selectCols.Add("FID");
                    selectCols.Add("FENDINITKEY");
                    // {0} is the result table and {1} the balance subquery. FSTRPERIOD adds a
                    // leading zero to single-digit periods, so period 5 becomes "05" and the
                    // strings sort in period order.
                    string baseSql
                        = @"INSERT INTO {0} (FSTRPERIOD,FSTOCKORGID,FMATERIALID,FCARGOOWNERTYPE,FCARGOOWNERID,FSTOCKID,FAMOUNT,FQTY,FACCTSYSTEMID,FACCTPOLICYID,FYEAR,FPERIOD)
        SELECT CONVERT(VARCHAR(4),THO.FYEAR) || '-' || CASE WHEN LEN(THO.FPERIOD) = 2 THEN '' ELSE '0' END || CONVERT(VARCHAR(2),THO.FPERIOD) FSTRPERIOD 
        ,S.FSTOCKORGID,S.FMATERIALID,S.FCARGOOWNERTYPE,S.FCARGOOWNERID,S.FSTOCKID,I.FAMOUNT,I.FQTY,TCH.FACCTSYSTEMID,TCH.FACCTPOLICYID,THO.FYEAR,THO.FPERIOD
         FROM T_HS_INIVSTOCKDIMENSION S INNER JOIN ({1}) I ON I.FDIMEENTRYID=S.FENTRYID
        INNER JOIN T_HS_OUTACCTG THO ON I.FID=THO.FID 
        INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THO.FDIMENSIONID  
WHERE S.FSTOCKORGID = @StockOrgID AND TCH.FACCTSYSTEMID = @AcctSysID AND TCH.FACCTPOLICYID = @PolyicyID ";
                    // The material filter applies only when both the field name and the table name
                    // are given. Otherwise every material of the organization is copied.
                    if (!string.IsNullOrWhiteSpace(tmpMatField) && !string.IsNullOrWhiteSpace(tmpDataTable))
                    {
                        baseSql += string.Format(@" AND S.FMATERIALID IN (SELECT {0} FROM {1}) ", tmpMatField, tmpDataTable);
                    }

                    foreach (DynamicObject dyAcct in stkOrgAcctPeriods)
                    {
                        // The range runs from the period found by GetTrackStartPeriod up to the
                        // row's own FYEAR and FPERIOD.
                        var startPd = GetTrackStartPeriod(ctx, dyAcct, periodCount);
                        #region 分表query
                        string tarSql = FINSplitTableCommon.GetTargetSqlString(
                            ctx, "T_HS_INIVBALANCE", Convert.ToInt64(dyAcct["FACCTSYSTEMID"]),
                            Convert.ToInt64(dyAcct["FSTOCKORGID"]), Convert.ToInt64(dyAcct["FACCTPOLICYID"]), startPd,
                            new Tuple<int, int>(Convert.ToInt32(dyAcct["FYEAR"]), Convert.ToInt32(dyAcct["FPERIOD"])),
                            isEnd, selectCols);
                        #endregion

                        // If the builder returns only the plain table name, no statement runs for
                        // this row and it adds nothing to n.
                        if (!StringUtils.EqualsIgnoreCase("T_HS_INIVBALANCE", tarSql))
                        {
                            createSQL = string.Format(baseSql, resultTableName, tarSql);

                            List<SqlParam> paras = new List<SqlParam>();
                            paras.Add(new SqlParam("@StockOrgID", KDDbType.Int64, Convert.ToInt64(dyAcct["FSTOCKORGID"])));
                            paras.Add(new SqlParam("@AcctSysID", KDDbType.Int64, Convert.ToInt64(dyAcct["FACCTSYSTEMID"])));
                            paras.Add(new SqlParam("@PolyicyID", KDDbType.Int64, Convert.ToInt64(dyAcct["FACCTPOLICYID"])));
                            n += DBUtils.Execute(ctx, createSQL, paras);
                        }
                    }
                }
            }
            else
            {
                if (stkOrgAcctPeriods != null && stkOrgAcctPeriods.Count() > 0)
                {
                    foreach (DynamicObject dyAcct in stkOrgAcctPeriods)
                    {
                        var startPd = GetTrackStartPeriod(ctx, dyAcct, periodCount);

                        // Reads both the current and the history balance tables through UNION ALL,
                        // filtered on FENDINITKEY. The outer query keeps only periods inside the
                        // range.
                        createSQL = string.Format(@"INSERT INTO {0} (FSTRPERIOD,FSTOCKORGID,FMATERIALID,FCARGOOWNERTYPE,FCARGOOWNERID,FSTOCKID,FAMOUNT,FQTY,FACCTSYSTEMID,FACCTPOLICYID,FYEAR,FPERIOD)
SELECT TB.* FROM (SELECT CONVERT(VARCHAR(4),THO.FYEAR) || '-' || CASE WHEN LEN(THO.FPERIOD) = 2 THEN '' ELSE '0' END || CONVERT(VARCHAR(2),THO.FPERIOD) FSTRPERIOD 
,S.FSTOCKORGID,S.FMATERIALID,S.FCARGOOWNERTYPE,S.FCARGOOWNERID,S.FSTOCKID,I.FAMOUNT,I.FQTY,TCH.FACCTSYSTEMID,TCH.FACCTPOLICYID,THO.FYEAR,THO.FPERIOD
 FROM T_HS_INIVSTOCKDIMENSION S INNER JOIN (SELECT FID,FDIMEENTRYID,FAMOUNT,FQTY FROM T_HS_INIVBALANCE WHERE FENDINITKEY = @PType 
       UNION ALL SELECT FID,FDIMEENTRYID,FAMOUNT,FQTY FROM T_HS_INIVBALANCE_H WHERE FENDINITKEY = @PType ) I ON I.FDIMEENTRYID=S.FENTRYID
INNER JOIN T_HS_OUTACCTG THO ON I.FID=THO.FID 
INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THO.FDIMENSIONID 
WHERE S.FSTOCKORGID = @StockOrgID AND TCH.FACCTSYSTEMID = @AcctSysID AND TCH.FACCTPOLICYID = @PolyicyID ", resultTableName);

                        if (!string.IsNullOrWhiteSpace(tmpMatField) && !string.IsNullOrWhiteSpace(tmpDataTable))
                        {
                            createSQL += string.Format(@" AND S.FMATERIALID IN (SELECT {0} FROM {1})", tmpMatField, tmpDataTable);
                        }
                        // String bounds work because FSTRPERIOD and both parameters use a
                        // four-digit year and a two-digit period.
                        createSQL += @" ) TB WHERE TB.FSTRPERIOD >= @StartPd AND TB.FSTRPERIOD <= @EndPd";
                        List<SqlParam> paras = new List<SqlParam>();
                        // isEnd selects the rows with key "1". Otherwise the rows with key "0" are
                        // read.
                        paras.Add(new SqlParam("@PType", KDDbType.String, isEnd ? "1" : "0"));
                        paras.Add(new SqlParam("@StockOrgID", KDDbType.Int64, Convert.ToInt64(dyAcct["FSTOCKORGID"])));
                        paras.Add(new SqlParam("@AcctSysID", KDDbType.Int64, Convert.ToInt64(dyAcct["FACCTSYSTEMID"])));
                        paras.Add(new SqlParam("@PolyicyID", KDDbType.Int64, Convert.ToInt64(dyAcct["FACCTPOLICYID"])));
                        paras.Add(new SqlParam("@StartPd", KDDbType.String, string.Format("{0:D4}-{1:D2}", startPd.Item1, startPd.Item2)));

                        paras.Add(new SqlParam("@EndPd", KDDbType.String, string.Format("{0:D4}-{1:D2}", Convert.ToInt32(dyAcct["FYEAR"]), Convert.ToInt32(dyAcct["FPERIOD"]))));

                        n += DBUtils.Execute(ctx, createSQL, paras);
                    }
                }
            }
            // Returns 0 when stkOrgAcctPeriods is null or empty, although the result table is
            // still created.
            return n;
        }

        /// <summary>
        /// 获取追期的起始期间
        /// </summary>
        public static Tuple<int, int> GetTrackStartPeriod(Context ctx, DynamicObject dyAcct, int trackBackCount, bool includeCurPeriod = false)
        {
            // The result defaults to the row's current period, which is returned when
            // trackBackCount is 0 or less or when the calendar query finds nothing.
            int curYear = Convert.ToInt32(dyAcct["FYEAR"]), curPeriod = Convert.ToInt32(dyAcct["FPERIOD"]);
            Tuple<int, int> result = new Tuple<int, int>(curYear, curPeriod);
            if (trackBackCount > 0)
            {
                if (!includeCurPeriod)
                {
                    // The inner TOP N includes the current period, so one is added to step back a
                    // full trackBackCount periods. With current period 6 and count 3, TOP 4 takes
                    // 6, 5, 4 and 3, and the start is 3.
                    trackBackCount++;
                }
                // The inner query takes the latest N periods of the calendar up to the current
                // one, crossing year ends by sort order. The outer query takes the earliest of
                // those. A short calendar gives its earliest available period.
                string sql
                    = string.Format(@"SELECT TOP 1 * FROM (SELECT TOP {0} FYEAR,FPERIOD FROM T_BD_ACCOUNTPERIOD 
WHERE FID = @FID AND (FYEAR < @CYear OR (FYEAR = @CYear AND FPERIOD <= @CPeriod)) ORDER BY FYEAR DESC,FPERIOD DESC) T0 ORDER BY FYEAR,FPERIOD ", trackBackCount);
                List<SqlParam> paras = new List<SqlParam>();
                paras.Add(new SqlParam("@FID", KDDbType.Int32, dyAcct["FCALENDARID"]));
                paras.Add(new SqlParam("@CYear", KDDbType.Int32, curYear));
                paras.Add(new SqlParam("@CPeriod", KDDbType.Int32, curPeriod));
                using (var reader = DBUtils.ExecuteReader(ctx, sql, paras))
                {
                    if (reader.Read())
                    {
                        result = new Tuple<int, int>(Convert.ToInt32(reader["FYEAR"]), Convert.ToInt32(reader["FPERIOD"]));
                    }
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Empties each named table if KSQL_USERTABLES lists it, then releases all the names
        /// through IDBService, whether or not they existed.
        /// </summary>
        public static void ClearTableData(Context context, string[] tables)
        {
            string sql = "";
            foreach (var tableName in tables)
            {
                // The table name is placed straight into the statement text, both in the lookup
                // and in TRUNCATE.
                sql = string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') TRUNCATE TABLE {0} ", tableName);
                DBUtils.Execute(context, sql);
            }
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            dbService.DeleteTemporaryTableName(context, tables);
        }

        /// <summary>
        /// 报表显示列对应的汇总（分组）字段：按过滤界面的显示列（弹性域取其父字段）依次取映射中的字段串（各以逗号结尾），
        /// 同一字段串只取一次；不在映射中的列不参与汇总
        /// </summary>
        public static string GetSumField(Kingdee.BOS.Core.Report.IRptParams filter, Dictionary<string, string> fieldMap)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            List<string> added = new List<string>();
            foreach (Kingdee.BOS.Core.CommonFilter.ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                // Flex columns group under their parent field. The key is upper-cased, so fieldMap
                // keys must be upper case to match.
                string key = (string.IsNullOrWhiteSpace(field.FlexParentFieldKey) ? field.Key : field.FlexParentFieldKey).ToUpperInvariant();
                string fields;
                // Duplicates are detected on the mapped field string. Two columns mapped to the
                // same string add it once, in column order. For example, columns mapped to "FA,"
                // and "FB," give "FA,FB,".
                if (fieldMap.TryGetValue(key, out fields) && !added.Contains(fields))
                {
                    added.Add(fields);
                    sb.Append(fields);
                }
            }
            return sb.ToString();
        }
    }
}
