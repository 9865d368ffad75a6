/*
 * Builds the temporary tables behind a system report and pages rows out of them. AnalyzeDspCloumn
 * widens the current temp table with joined display columns. CreateGroupSummaryData groups it:
 * SetCustomGroupInfo fills shared StringBuilder fields with group columns and join text,
 * GetGroupSummarySQL builds a GROUP BY ... WITH ROLLUP query, CreateDetailAndSummaryTempTable
 * unions detail rows with rollup rows, and a final pass renumbers them into a new table.
 * GetReportData and GetRowsCount read that table by identity range, sometimes through a cached
 * filtered copy. Each step replaces the table it read, so callers must use the returned name.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using SummaryField = Kingdee.BOS.Core.CommonFilter.SummaryField;

namespace Kingdee.BOS.Contracts.Report
{
    /// <summary>
    /// Report service whose table-building methods each replace the current temp table with a new
    /// one and drop the old one. The private fields below are scratch state for one
    /// CreateGroupSummaryData run, reset by InitProperty, so two groupings built at the same time
    /// on one instance would overwrite each other's builders and caches.
    /// </summary>
    [Serializable]
    public class SysReportBaseService : AbstractSysReportServicePlugIn, IDisposable
    {
        /// <summary>
        /// RollUp更改动态相关分组字段值  
        /// </summary>
        private Dictionary<string, RelatedFlexGroupField> dicFlexField = new Dictionary<string, RelatedFlexGroupField>();
       
        /// <summary>
        /// Set at the end of Dispose(bool) so that any later Dispose call returns at once without
        /// touching the fields again.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Schema copy of the current source table (no rows, or at most one), read only for its
        /// column list; AnalyzeDspCloumn and CreateGroupSummaryData each overwrite it, and Dispose
        /// disposes whichever was read last.
        /// </summary>
        private DataTable _dtSourceClone;
        /// <summary>
        /// Created lazily by GetDBService and then reused for batches, schema reads and row queries
        /// made through that method.
        /// </summary>
        private IDBService _DBService;
        /// <summary>
        /// Source table name remembered by CreateGroupSummaryData so GetSourceTableCloumns can join
        /// distinct display values back from it onto rollup rows.
        /// </summary>
        private string _sourceTableName = String.Empty;
        /// <summary>
        /// Group-level table produced by the business data service for hierarchical grouping; empty
        /// means no hierarchy, and when set it is dropped together with the source table once the
        /// final table exists.
        /// </summary>
        private string _groupTable = String.Empty;
        /// <summary>
        /// Carries the hierarchical group field, the base data group table name and the
        /// comma-separated FGROUPn level column list built by GetLevelColumns.
        /// </summary>
        private GroupSummaryStandInfo _groupSummaryStandInfo;
        /// <summary>
        /// One localized LEFT JOIN per hierarchy level (alias Bn), appended to the final
        /// renumbering SELECT so each level id can be shown by name.
        /// </summary>
        private StringBuilder _sbLeftGroupTables;
        /// <summary>
        /// The matching ',Bn.FNAME AS FGROUPnNAME' columns, selected alongside the level joins in
        /// the final renumbering SELECT.
        /// </summary>
        private StringBuilder _sbGroupColumnNames;
        /// <summary>
        /// Base data field name text collected from the field analyzers while the grouping is set
        /// up.
        /// </summary>
        private StringBuilder _sbBaseDataFieldNames;
        /// <summary>
        /// Locale (_L) table joins returned by the field analyzers; they are appended to the final
        /// renumbering SELECT.
        /// </summary>
        private StringBuilder _sbLeftBaseDataFieldLTables;
        /// <summary>
        /// Base data table joins needed by grouped fields; they go into both the grouping source
        /// query and the final renumbering SELECT.
        /// </summary>
        private StringBuilder _sbLeftBaseDataFieldTables;
        /// <summary>
        /// Joins produced by analyzers for base data property fields; they are used only in the
        /// grouping source query.
        /// </summary>
        private StringBuilder _sbLeftBasePropertyFieldTables;
        /// <summary>
        /// Extra property columns appended to the grouping source query's select list so the
        /// grouped properties exist as columns.
        /// </summary>
        private StringBuilder _sbBasePropertyFields;
        /// <summary>
        /// Case-insensitive metadata cache keyed by field key, so each lookup form is loaded at
        /// most once during one grouping run.
        /// </summary>
        private Dictionary<string, IBusinessMetadata> _metadataList;
        /// <summary>
        /// Source columns that are neither summed nor grouped: detail rows copy them as they are,
        /// rollup rows get NULL or a display value joined back from the source table.
        /// </summary>
        private HashSet<string> _listNoSummaryAndGroupColumns;
        /// <summary>
        /// Group-by column expressions written as 'A.KEY,'; SetCustomGroupInfo wraps them with a
        /// leading comma, GetGroupSummarySQL strips both ends, and the detail half of the union
        /// selects them.
        /// </summary>
        private StringBuilder _sbGroupColumns;
        /// <summary>
        /// LEFT JOINs built by GetSourceTableCloumns that bring display values back onto rollup
        /// rows; they are applied to the rollup half of the union.
        /// </summary>
        private StringBuilder _sFromConnSourceTable;
        /// <summary>
        /// The GroupField behind hierarchical grouping, if any; cleared at the start of
        /// SetCustomGroupInfo and set by the first field that qualifies as the hierarchy.
        /// </summary>
        private GroupField singleGroupField;

        /// <summary>检索行数
        /// </summary>
        public override int GetRowsCount(IRptParams filter)
        {
            // An empty name means no data table exists yet, and the early return below then
            // reports a count of zero.
            string tablename = string.Empty;
            // Move-type reports keep one temp table per list position; every other report counts
            // the first entry of TempTableNameList.
            if (ReportProperty.ReportType == ReportType.REPORTTYPE_MOVE)
            {
                if (CacheMapTempTableNameList != null && CacheMapTempTableNameList.ContainsKey(CurrentListPosition))
                {
                    MoveRptCurrentInfo moveRptCurrInfo = CacheMapTempTableNameList[CurrentListPosition];
                    if (moveRptCurrInfo != null) { tablename = moveRptCurrInfo.TableName; }

                }
                // While exporting, the export table for the same list position takes priority over
                // the cached table.
                if (filter.IsMoveRptExport)
                {
                    tablename = this.ExportTempTableList[CurrentListPosition];
                }
            }
            else
            {
                if (TempTableNameList != null && TempTableNameList.Count > 0)
                    tablename = TempTableNameList[0];
            }
            if (tablename.Length == 0) return 0;

            string strSQL = "SELECT ISNULL(COUNT(1),0) as fcount FROM " + tablename;
            // Uses the same condition as GetReportData: in these modes, with a dynamic group-by,
            // pages are read from the filtered copy in DctSpecialTempSumTable, so the count must
            // come from that same copy to match the page ranges.
            if (filter.IsOnlyQuerySumData || IsNoDspSubtotalRow(filter) || IsNoDspSumtotalRow(filter) || IsNoDspRollUpRow(filter))
            {
                if (ReportProperty.IsGroupSummary && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ReportProperty.GroupSummaryInfoData.DynamicFilterGroupbyString) && DctSpecialTempSumTable != null && DctSpecialTempSumTable.ContainsKey(tablename))
                {
                    strSQL = "SELECT ISNULL(COUNT(1),0) as fcount FROM " + DctSpecialTempSumTable[tablename];
                }
            }

            int _count = 0;
            IDBService dbServicer = ServiceFactory.GetDBService(Context);
            // If the reader returns no row the count stays at 0.
            using (IDataReader reader = dbServicer.ExecuteReader(this.Context, strSQL))
            {
                if (reader.Read())
                {
                    _count = DBReaderUtils.GetValue<int>(reader, "fcount");
                }
                reader.Close();
            }
            return _count;
        }

        /// <summary>
        /// 是否隐藏小记行
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected bool IsNoDspSubtotalRow(IRptParams filter)
        {
            bool result = false;
            // A missing parameter property falls back to the report's default setting. An existing
            // one is unboxed, so it must hold a bool.
            if (filter.ParameterData != null && filter.ParameterData.DynamicObjectType.Properties.ContainsKey("FNoDspSubTotalRow"))
            {
                result = (bool)filter.ParameterData["FNoDspSubTotalRow"];
            }
            else
            {
                result = ReportProperty.IsDefaultOnlyDspSumAndDetailData;
            }

            return result;
        }

        /// <summary>
        /// 是否隐藏合计行
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected bool IsNoDspSumtotalRow(IRptParams filter)
        {
            bool result = false;
            // Unlike the subtotal flag, a missing parameter property defaults to false rather than
            // to a report setting.
            if (filter.ParameterData != null && filter.ParameterData.DynamicObjectType.Properties.ContainsKey("FNoDspSumTotalRow"))
            {
                result = (bool)filter.ParameterData["FNoDspSumTotalRow"];
            }
            return result;
        }

        /// <summary>
        /// 是否隐藏小计合计行
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected bool IsNoDspRollUpRow(IRptParams filter)
        {
            bool result = false;
            // Same pattern as the total flag: the result is false unless the parameter object has
            // an FNoDspRollUpRow property.
            if (filter.ParameterData != null && filter.ParameterData.DynamicObjectType.Properties.ContainsKey("FNoDspRollUpRow"))
            {
                result = (bool)filter.ParameterData["FNoDspRollUpRow"];
            }
            return result;
        }

        /// <summary>
        /// Sends the statements as one batch through the cached DB service with 180 as the time
        /// argument; a null or empty list sends nothing.
        /// </summary>
        protected override void ExecuteBatch(List<string> listSql)
        {
            if (listSql != null && listSql.Count > 0)
            {
                this.GetDBService().ExecuteBatchWithTime(this.Context, listSql, 180);
            }
        }

        /// <summary>
        /// Created on first use and reused afterwards. GetRowsCount, GetCount and GetGroupLength
        /// ask the factory for their own service instead.
        /// </summary>
        private IDBService GetDBService()
        {
            if (_DBService == null)
            {
                _DBService = ServiceFactory.GetDBService(this.Context);
            }
            return _DBService;
        }

        /// <summary>分析显示列
        /// </summary>
        protected override string AnalyzeDspCloumn(IRptParams filter, string tablename)
        {
            // The always-false WHERE returns no rows, so only the column list of the current table
            // is read.
            string strSQL = string.Format("SELECT Top 1 * FROM {0} WHERE 1<>1", tablename);
            _dtSourceClone = GetDBService().ExecuteDataSet(this.Context, strSQL).Tables[0];

            // index makes each joined alias unique (F0, FSH1, FLEX2 and so on) and advances only
            // for columns that actually produced joins or columns.
            int index = 0;
            StringBuilder sbSQLFrom = new StringBuilder();
            StringBuilder sbSQLColumns = new StringBuilder();
            var metaDataService = ServiceFactory.GetMetaDataService(this.Context);
            bool isJoinVchTable = false;//需要着凭证信息的时候，不能重复关联着。
            foreach (ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                // Hidden columns, and columns the table already has, need no join and are skipped.
                if (field.Visible == false) continue;
                if (_dtSourceClone.Columns.Contains(field.Key)) continue;
                if (field.IsFlexSubField)
                {
                    AnalyzeFlexSubField(filter, field, index, sbSQLFrom, sbSQLColumns);
                    index++;
                    continue;
                }

                //显示隐藏列新增凭证相关字段。
                if (field.IsVchInfoField)
                {
                    AnalyzeVchInfoField(filter, field, index, sbSQLFrom, sbSQLColumns, isJoinVchTable);
                    // Set after the first voucher column so the voucher joins are written once
                    // however many voucher columns are shown.
                    isJoinVchTable = true;
                    index++;
                    continue;
                }


                IFieldAnalyze fieldAnalyze = null;
                // Only base data property fields whose controlling base data column already exists
                // in the table are joined; any other missing column is left out of the new table.
                Field columnField = filter.FilterFieldInfo.DspColumnFieldList.Find(f => StringUtils.EqualsIgnoreCase(f.Key, field.Key));
                if (columnField is BasePropertyField && !ObjectUtils.IsNullOrEmpty(columnField.ControlFieldKey)
                    && _dtSourceClone.Columns.Contains(columnField.ControlFieldKey))
                {
                    var fieldOrigin = filter.FilterFieldInfo.DspColumnFieldList.Find(f => StringUtils.EqualsIgnoreCase(f.Key, columnField.ControlFieldKey));

                    if (fieldOrigin != null)
                    {
                        AbstractBusinessMetadata meta;
                        // Lookup-form metadata is cached per controlling field key, so several
                        // properties of one base data field load the form only once.
                        if (!MetadataList.ContainsKey(columnField.ControlFieldKey))
                        {
                            meta = metaDataService.Load(this.Context, ((ILookUpField)fieldOrigin).LookUpObject.FormId) as AbstractBusinessMetadata;
                            MetadataList.Add(columnField.ControlFieldKey, meta);
                        }
                        else
                        {
                            meta = MetadataList[columnField.ControlFieldKey] as AbstractBusinessMetadata;
                        }

                        // The property's source field on the lookup form decides how the join is
                        // built; if it cannot be found the column is skipped and index does not
                        // advance.
                        Field destField = ((FormMetadata)meta).BusinessInfo.GetField(((BasePropertyField)columnField).SrcDisplayFieldName);
                        if (destField != null)
                        {
                            var tablename4DestField = destField.TableName;
                            // Multi-language fields are read from the _L table for the user's
                            // locale; a sub-head entity needs an extra hop through its own table
                            // (FSHn) to reach the entry key used by the _L table.
                            if (destField is MultiLangTextField)
                            {
                                Entity tableEntity = destField.Entity;
                                if (tableEntity is SubHeadEntity)
                                {
                                    sbSQLFrom.AppendFormat(" LEFT JOIN {0} FSH{3} ON FSH{3}.{1}=A.{2}", tablename4DestField, ((ILookUpField)fieldOrigin).LookUpObject.PkFieldName, columnField.ControlFieldKey, index);
                                    sbSQLFrom.AppendFormat(" LEFT JOIN {0} F{3} ON F{3}.{1}=FSH{3}.{2} AND F{3}.FlocaleId={4} ", string.Format("{0}_L", tablename4DestField), tableEntity.EntryPkFieldName, tableEntity.EntryPkFieldName, index, this.Context.UserLocale.LCID);
                                }
                                else
                                {
                                    tablename4DestField += "_L";
                                    sbSQLFrom.AppendFormat(" LEFT JOIN {0} F{3} ON F{3}.{1}=A.{2} AND F{3}.FlocaleId={4} ", tablename4DestField, ((ILookUpField)fieldOrigin).LookUpObject.PkFieldName, columnField.ControlFieldKey, index, this.Context.UserLocale.LCID);
                                }
                            }
                            else if (destField is ComboField)
                            {
                                // Combo values are translated through the form enum item tables,
                                // matched on the stored value and the field's enum type, and then
                                // localized through the _L enum table.
                                ComboField combfield = destField as ComboField;
                                sbSQLFrom.AppendFormat(" LEFT JOIN {0} F{3} ON F{3}.{1}=A.{2}", tablename4DestField, ((ILookUpField)fieldOrigin).LookUpObject.PkFieldName, columnField.ControlFieldKey, index);
                                sbSQLFrom.AppendFormat(" LEFT JOIN T_META_FORMENUMITEM formEnumItem{0} ON formEnumItem{0}.FVALUE = F{0}.{1} AND formEnumItem{0}.FID = '{2}'", index, combfield.FieldName, combfield.EnumType);
                                sbSQLFrom.AppendFormat(" LEFT JOIN T_META_FORMENUMITEM_L formEnumItem_l{1} ON formEnumItem{1}.FENUMID = formEnumItem_l{1}.FENUMID AND formEnumItem_l{1}.FlocaleId = {0}", this.Context.UserLocale.LCID, index);
                            }
                            else if (destField is GroupField)
                            {
                                // Group fields join the lookup table (FLn), the group table (FGn)
                                // and the group's _L table (Fn) so the localized group name can be
                                // selected.
                                var groupField = destField as GroupField;
                                sbSQLFrom.AppendFormat(" LEFT JOIN {0} FL{3} ON FL{3}.{1}=A.{2}", tablename4DestField, ((ILookUpField)fieldOrigin).LookUpObject.PkFieldName, columnField.ControlFieldKey, index);
                                sbSQLFrom.AppendFormat(" LEFT JOIN {0} FG{3} ON FG{3}.{1}=FL{3}.{2}", groupField.TableName, groupField.LookUpObject.PkFieldName, groupField.FieldName, index);
                                sbSQLFrom.AppendFormat(" LEFT JOIN {0}_L F{3} ON F{3}.{1}=FL{3}.{2} and F{3}.FlocaleId = {4}", groupField.TableName, groupField.LookUpObject.PkFieldName, groupField.FieldName, index, this.Context.UserLocale.LCID);

                            }
                            else
                            {
                                // Any other field type joins the lookup table directly under alias
                                // Fn.
                                sbSQLFrom.AppendFormat(" LEFT JOIN {0} F{3} ON F{3}.{1}=A.{2}", tablename4DestField, ((ILookUpField)fieldOrigin).LookUpObject.PkFieldName, columnField.ControlFieldKey, index);
                            }

                            // Analyzer policies are matched by the short type name of the
                            // destination field; when nothing matches, the TextField analyzer is
                            // used.
                            foreach (Type key in ListFieldAnalyzePolicies.Keys)
                            {
                                if (key.Name == destField.GetType().Name)
                                {
                                    fieldAnalyze = ListFieldAnalyzePolicies[key] as IFieldAnalyze;
                                    break;
                                }
                            }

                            // A base data field reached through a property needs its own lookup
                            // form metadata handed to the analyzer before Analyze runs.
                            if (destField is BaseDataField && fieldAnalyze is BasePropertyBaseDataFieldAnalyze)
                            {
                                string fid = ((BaseDataField)destField).LookUpObject.FormId;
                                var fmeta = metaDataService.Load(this.Context, fid) as FormMetadata;
                                (fieldAnalyze as BasePropertyBaseDataFieldAnalyze).SetBaseDataFieldMeta(fmeta);
                            }

                            if (fieldAnalyze == null)
                            {
                                fieldAnalyze = ListFieldAnalyzePolicies[typeof(TextField)] as IFieldAnalyze;
                            }
                            // Analyze fills the analyzer's join text and column text for this
                            // index; each piece that comes back empty is skipped.
                            fieldAnalyze.Analyze(columnField, destField, index);

                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.LeftBaseDataFieldLTables))
                            {
                                sbSQLFrom.Append(fieldAnalyze.LeftBaseDataFieldLTables);
                            }

                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.LeftBasePropertyFieldTables))
                            {
                                sbSQLFrom.Append(fieldAnalyze.LeftBasePropertyFieldTables);
                            }

                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.BaseDataFieldNames))
                            {
                                sbSQLColumns.Append(fieldAnalyze.BaseDataFieldNames);
                            }

                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.BasePropertyFields))
                            {
                                sbSQLColumns.Append(fieldAnalyze.BasePropertyFields);
                            }//特殊字段

                            if (!this.ReportProperty.IsUIDesignerColumns) //界面设计器下不支持行转列
                                this.DynamicHeader.DynamicExtHeader.AddChild(field.Key, field.Caption);
                            index++;
                        }
                    }
                }
            }

            // With no extra columns the original table is returned untouched. Otherwise a new
            // table is created from it and the original is dropped, so callers must switch to the
            // returned name.
            string retTablename = tablename;
            if (sbSQLColumns.ToString().Length > 0)
            {
                string tableNewName = this.GetTableName();
                StringBuilder sSQLCreateTable = new StringBuilder();
                // The analyzers may leave a trailing comma, which would break the SELECT list.
                if (sbSQLColumns.ToString().EndsWith(","))
                {
                    sbSQLColumns = new StringBuilder(sbSQLColumns.ToString().Substring(0, sbSQLColumns.ToString().Length - 1));
                }
                // Produces 'SELECT A.* <extra columns> INTO <new> FROM <old> A <joins>'; because
                // every join is a LEFT JOIN, each row of the old table is kept even when a lookup
                // finds nothing.
                sSQLCreateTable.AppendFormat("SELECT A.* {0} INTO {1} FROM {2} A {3} ", sbSQLColumns.ToString(), tableNewName, tablename, sbSQLFrom.ToString());
                List<string> listSQL = new List<string>();
                listSQL.Add(DbQueryUtils.OptimizeSelectSQL(Context, sSQLCreateTable.ToString(), true));
                // The identity index statement is added only when the base class returns one for
                // the new table.
                string identitySQL = this.GetIdentityFieldIndexSQL(tableNewName);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(identitySQL))
                {
                    listSQL.Add(identitySQL);
                }
                this.ExecuteBatch(listSQL);
                // The old table is dropped only after the batch has succeeded; if the batch
                // throws, the exception propagates and the old table is left in place.
                DropTable(new HashSet<string>() { tablename });
                retTablename = tableNewName;
            }

            return retTablename;
        }
        /// <summary>
        /// 显示隐藏列新增凭证相关字段。
        /// </summary>
        private void AnalyzeVchInfoField(IRptParams filter, ColumnField field,
            int index, StringBuilder sbSQLFrom, StringBuilder sbSQLColumns, bool isJoinVchTable)
        {
            // Without voucher info, a bill id column name and a bill form id, nothing is joined
            // and no column is added.
            if (field == null)
                return;
            if (filter.VchInfo == null)
                return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter.VchInfo.BillIdName))
                return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter.VchInfo.BillFormId))
                return;

            // The joins link the source bill to its voucher record, the general ledger voucher and
            // the localized voucher group name; voucher rows whose FINVALID is '1' do not match,
            // and the voucher link is limited to the filter's account book.
            if (!isJoinVchTable)
                sbSQLFrom.AppendFormat(@" LEFT JOIN T_BAS_VOUCHER BAS_VCH ON BAS_VCH.FSOURCEBILLID =A.{0} 
                                            AND BAS_VCH.FINVALID<>'1' AND FSOURCEBILLKEY= A.{1} AND BAS_VCH.FACCOUNTBOOKID = {2} 
                                            LEFT JOIN T_GL_VOUCHER GL_VCH ON BAS_VCH.FGLVOUCHERID = GL_VCH.FVOUCHERID AND  GL_VCH.FINVALID<>'1'                                                
                                              LEFT JOIN T_BD_VOUCHERGROUP_L BD_GROUPL 
                                                ON GL_VCH.FVOUCHERGROUPID = BD_GROUPL.FVCHGROUPID AND BD_GROUPL.FLOCALEID = {3}",
                                            filter.VchInfo.BillIdName, filter.VchInfo.BillFormId, filter.VchInfo.AccBookId, this.Context.UserLocale.LCID);

            // Only the four keys below produce a column; any other voucher key leaves just the
            // joins in place.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.FieldName))
                return;
            // Each recognised key is aliased back to the key itself, so the new column appears
            // under the name the column list asked for.
            if (StringUtils.EqualsIgnoreCase(field.Key, "FYear__VchInfo"))
            {
                sbSQLColumns.AppendFormat(",GL_VCH.FYear as FYear__VchInfo");
                return;
            }
            if (StringUtils.EqualsIgnoreCase(field.Key, "FPeriod__VchInfo"))
            {
                sbSQLColumns.AppendFormat(",GL_VCH.FPeriod as FPeriod__VchInfo");
                return;
            }
            if (StringUtils.EqualsIgnoreCase(field.Key, "FVOUCHERGroupNo__VchInfo"))
            {
                sbSQLColumns.AppendFormat(",GL_VCH.FVOUCHERGroupNo as FVOUCHERGroupNo__VchInfo");
                return;
            }
            if (StringUtils.EqualsIgnoreCase(field.Key, "FVOUCHERGROUPID__VchInfo"))
            {
                sbSQLColumns.AppendFormat(",BD_GROUPL.FNAME as FVOUCHERGROUPID__VchInfo");
                return;
            }
        }

        private void AnalyzeFlexSubField(IRptParams filter, ColumnField field, int index, StringBuilder sbSQLFrom, StringBuilder sbSQLColumns)
        {
            // Fills in the parent flex field and its business info when the column arrived without
            // them; if either is still missing afterwards, nothing is added.
            SetParentFlexField(field);

            if (field.FlexParentField == null || field.FlexParentField.RelateFlexBusinessInfo == null) return;

            var subFieldKey = field.Key;
            // A key with more than one '__' carries a trailing suffix that is cut off before
            // matching. Example: '$$FP__FS__N' becomes '$$FP__FS', while '$$FP__FS' has one '__'
            // and stays as it is.
            var pos1 = field.Key.LastIndexOf("__");
            var pos2 = field.Key.IndexOf("__");
            if (pos1 != pos2) subFieldKey = field.Key.Substring(0, pos1);

            // The sub-field is found by rebuilding '$$<parent key>__<field key>' for every field
            // of the flex business info and comparing case-insensitively.
            var subField = field.FlexParentField.RelateFlexBusinessInfo.GetFieldList().FirstOrDefault(fld => StringUtils.EqualsIgnoreCase(subFieldKey, string.Format("$${0}__{1}", field.FlexParentField.Key, fld.Key)));
            if (subField == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(subField.TableName))
            {
                return;
            }

            // FLEXn joins the flex value table on its primary key, whose value is stored in the
            // parent flex column of the source table.
            sbSQLFrom.AppendFormat(" LEFT JOIN {0} FLEX{1} ON FLEX{1}.{2}=A.{3}", subField.TableName, index, field.FlexParentField.RelateFlexBusinessInfo.GetForm().PkFieldName, field.FlexParentField.Key);
            ILookUpField lookupField = subField as ILookUpField;
            if (lookupField != null && lookupField.LookUpObject != null)
            {
                // A key ending in '__N' selects the lookup's number instead of its name, but only
                // when the lookup defines a number property.
                bool isNumberProperty = lookupField.NumberProperty != null && field.Key.EndsWith("__N");
                sbSQLFrom.AppendFormat(" LEFT JOIN {0} LK{1} ON LK{1}.{2}=FLEX{1}.{3}", lookupField.LookUpObject.TableName, index, lookupField.LookUpObject.PkFieldName, subField.FieldName);
                // The name comes from the _L table for the user's locale when NameFieldIsLocale is
                // 1, otherwise from the lookup table; without a name field the number is used, and
                // failing that the raw key column.
                if (!isNumberProperty && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(lookupField.LookUpObject.NameFieldName))
                {
                    if (lookupField.LookUpObject.NameFieldIsLocale == 1)
                    {
                        sbSQLFrom.AppendFormat(" LEFT JOIN {0}_L LKL{1} ON LKL{1}.{2}=LK{1}.{2} AND LKL{1}.FLOCALEID={3} ", lookupField.LookUpObject.TableName, index, lookupField.LookUpObject.PkFieldName, this.Context.UserLocale.LCID);
                        sbSQLColumns.AppendFormat(",LKL{0}.{1} ", index, lookupField.LookUpObject.NameFieldName);
                    }
                    else
                    {
                        sbSQLColumns.AppendFormat(",LK{0}.{1}", index, lookupField.LookUpObject.NameFieldName);
                    }
                }
                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lookupField.LookUpObject.NumberFieldName))
                {
                    sbSQLColumns.AppendFormat(",LK{0}.{1}", index, lookupField.LookUpObject.NumberFieldName);
                }
                else
                {
                    sbSQLColumns.AppendFormat(",LK{0}.{1}", index, subField.FieldName);
                }
            }
            else
            {
                // Sub-fields that are not lookups expose the stored flex value directly.
                sbSQLColumns.AppendFormat(",FLEX{0}.{1}", index, subField.FieldName);
            }

            // Leading '$' characters are trimmed and the alias is cut to 30 characters, so a
            // 34-character key keeps its first 30; the header below uses the trimmed but uncut
            // key.
            string key = field.Key.TrimStart(new char[] { '$', '$' });
            if (key.Length > 30) key = key.Substring(0, 30);
            sbSQLColumns.AppendFormat(" AS {0}", key);

            this.DynamicHeader.DynamicSubFlexHeader.AddChild(field.Key.TrimStart(new char[] { '$', '$' }), field.Caption);
        }

        private void SetParentFlexField(ColumnField subFlexField)
        {
            // Nothing to do when both the parent and its business info are already present.
            if (subFlexField.FlexParentField != null && subFlexField.FlexParentField.RelateFlexBusinessInfo != null) return;

            if (subFlexField.FlexParentField == null)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subFlexField.FlexParentFieldKey)) return;
                // Parents resolved earlier are taken from dicFlexField, so the filter form
                // metadata is loaded at most once per parent key.
                if (this.dicFlexField.ContainsKey(subFlexField.FlexParentFieldKey)) subFlexField.FlexParentField = this.dicFlexField[subFlexField.FlexParentFieldKey];
                else
                {
                    // Otherwise the parent is looked up among the fields of the filter form's
                    // field show/hide control; any missing step returns and leaves the parent
                    // null.
                    var form = this.BusinessInfo.GetForm();
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(form.FilterObject)) return;

                    var metaDataService = ServiceFactory.GetMetaDataService(this.Context);
                    FormMetadata fromMetadata = metaDataService.Load(this.Context, form.FilterObject) as FormMetadata;
                    if (fromMetadata == null) return;

                    var fieldShowHideAppearance = fromMetadata.GetLayoutInfo().GetAppearance(CommonFilterConst.ControlKey_FieldShowHide) as FieldShowHideAppearance;
                    if (fieldShowHideAppearance == null) return;

                    var fieldList = fieldShowHideAppearance.FieldList;
                    var parentField = fieldList.FirstOrDefault(fld => StringUtils.EqualsIgnoreCase(fld.Key, subFlexField.FlexParentFieldKey)) as RelatedFlexGroupField;
                    if (parentField != null)
                    {
                        subFlexField.FlexParentField = parentField;
                        // The cached instance is shared with later sub-fields, so setting
                        // RelateFlexBusinessInfo on it below serves all of them.
                        this.dicFlexField.Add(subFlexField.FlexParentFieldKey, parentField);
                    }
                }
            }

            // RelatedBDFlexItemLinkField is passed to the metadata service as the form id of the
            // flex item form.
            if (subFlexField.FlexParentField != null && subFlexField.FlexParentField.RelateFlexBusinessInfo == null)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subFlexField.FlexParentField.RelatedBDFlexItemLinkField)) return;

                var metaDataService = ServiceFactory.GetMetaDataService(this.Context);
                var fromMetadata = metaDataService.Load(this.Context, subFlexField.FlexParentField.RelatedBDFlexItemLinkField) as FormMetadata;
                if (fromMetadata == null) return;

                subFlexField.FlexParentField.RelateFlexBusinessInfo = fromMetadata.BusinessInfo;
            }
        }

        /// <summary>
        /// Returns 'tmp' plus the first 22 of the 32 hex digits of a sequential GUID, 25 characters
        /// in all; SetCustomGroupInfo passes it as the name argument for the group-level table.
        /// </summary>
        private string GetTmpStr()
        {
            return "tmp" + SequentialGuid.NewNativeGuid().ToString("N").Substring(0, 22);
        }

        /// <summary>获打临时表名(全局的比如：关联报表)
        /// </summary>
        public override string GetTableName()
        {
            // For CDEX temp tables the name is made locally as 'tmp' plus 27 hex digits, 30
            // characters in all; otherwise the DB service supplies a temporary table name.
            if (ReportProperty.TempTableType == BOSEnums.Enu_TempTableType.CDEX)
            {
                return "tmp" + SequentialGuid.NewNativeGuid().ToString("N").Substring(0, 27);
            }
            else
            {
                string tablename = GetDBService().CreateTemporaryTableName(this.Context);
                return tablename;
            }
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        private void DropTable(HashSet<string> tables)
        {
            // Drops through the temporary table service rather than issuing DROP statements
            // directly.
            var ts = ServiceFactory.GetService<ITemporaryTableService>(this.Context);
            ts.DropTable(this.Context, tables);
        }
        /// <summary>删除字段集的临时表
        /// </summary>
        public override void DropTempTable()
        {
            // Regular temp tables and CDEX names go into separate sets, and the sets also collapse
            // duplicate names; blank entries are ignored.
            if (TempTableNameList != null && TempTableNameList.Count > 0)
            {
                HashSet<string> tables = new HashSet<string>();
                HashSet<string> dblinkTables = new HashSet<string>();
                List<string> drop_view_sql = new List<string>();
                foreach (string tablename in TempTableNameList)
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tablename)) continue;

                    if (ReportProperty.TempTableType == BOSEnums.Enu_TempTableType.CDEX)
                    {
                        if (!dblinkTables.Contains(tablename))
                        {
                            dblinkTables.Add(tablename);
                        }
                    }
                    else
                    {
                        if (!tables.Contains(tablename))
                        {
                            tables.Add(tablename);
                        }
                    }
                }
                // Filtered copies made by GetOnlyQuerySumData are always dropped as regular
                // tables, even in CDEX mode.
                if (DctSpecialTempSumTable != null && DctSpecialTempSumTable.Count > 0)
                {
                    foreach (string key in DctSpecialTempSumTable.Keys)
                    {
                        tables.Add(DctSpecialTempSumTable[key]);
                    }
                }
                // All names have been gathered into local sets before ResetVaribale runs, so the
                // drops below work only from those sets.
                this.ResetVaribale();
                if (tables.Count > 0)
                {
                    var ts = ServiceFactory.GetService<ITemporaryTableService>(this.Context);
                    ts.DropTable(this.Context, tables);
                }
                
                // CDEX names are dropped as views, each statement guarded by an existence check so
                // a missing one is skipped rather than failing the batch.
                if (dblinkTables.Count > 0)
                {
                    drop_view_sql = new List<string>();
                    string sqlTemplate = "IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}')DROP VIEW {0};";
                    foreach (string tablename in dblinkTables)
                    {
                        drop_view_sql.Add(string.Format(sqlTemplate, tablename));
                    }
                    this.GetDBService().ExecuteBatch(this.Context, drop_view_sql);
                }
            }
        }

        /// <summary>
        /// 获取最终报表数据
        /// </summary>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The filtered copy is used only when a dynamic group-by string exists; otherwise the
            // whole table is paged even in summary-only or row-hiding modes.
            if (filter.IsOnlyQuerySumData || IsNoDspSubtotalRow(filter) || IsNoDspSumtotalRow(filter) || IsNoDspRollUpRow(filter))
            {
                if (ReportProperty.IsGroupSummary && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ReportProperty.GroupSummaryInfoData.DynamicFilterGroupbyString))//要求客户端有分组列（分组字段）才动态计算
                {
                    return this.GetOnlyQuerySumData(tablename, filter);
                }
            }
            return this.GetData(tablename, filter);
        }

        /// <summary>只查询小记合计数据
        /// </summary>
        /// <returns></returns>
        protected DataTable GetOnlyQuerySumData(string tablename, IRptParams filter)
        {
            // The dictionary is case-insensitive and maps each source table to its filtered copy,
            // so later page requests reuse one copy until DropTempTable removes it.
            if (DctSpecialTempSumTable == null)
            {
                DctSpecialTempSumTable = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            }

            if (!DctSpecialTempSumTable.ContainsKey(tablename))
            {
                // Rows in the copy are renumbered 1..n in their original identity order, which
                // keeps identity paging continuous after rows have been filtered out.
                string strIdentityFieldWithIndex = string.Format(" ROW_NUMBER() OVER(ORDER BY {0} ) ", this.ReportProperty.IdentityFieldName) + this.ReportProperty.IdentityFieldName + " ";

                // The column list comes from an empty schema read; the identity column is left out
                // because the ROW_NUMBER expression replaces it.
                string strSQL = string.Format("SELECT * FROM {0} WHERE 1<>1", tablename);
                DataTable tempTableColumns = GetDBService().ExecuteDataSet(this.Context, strSQL).Tables[0];
                StringBuilder sbUsedColumns = new StringBuilder();
                //********************小记和合计判断使用
                string identityFieldName = this.ReportProperty.IdentityFieldName;
                foreach (DataColumn column in tempTableColumns.Columns)
                {
                    if (!StringUtils.EqualsIgnoreCase(column.ColumnName, identityFieldName))
                        sbUsedColumns.Append(column.ColumnName).Append(",");
                }
                string tempSumTableName = this.GetTableName();//轻端sql日志根据这个结果表查数大面积超时.故需要增加索引
                bool isNoDspSubtotalRow = IsNoDspSubtotalRow(filter);
                bool isNoDspSumtotalRow = IsNoDspSumtotalRow(filter);
                bool isNoDspRollUpRow = IsNoDspRollUpRow(filter);

                // Rows with level greater than 0 are rollup rows and level 0 rows are details. The
                // grand total is found as the row whose identity equals the row count, since it is
                // numbered last, and rows with grouping 1 are rollups of more than the last group
                // column.
                if (filter.IsOnlyQuerySumData)
                {
                    // Summary only with subtotals hidden keeps the total row alone. Example: a
                    // table of 120 rows gives 'WHERE <identity>=120'.
                    if (isNoDspSubtotalRow && !isNoDspSumtotalRow)
                    {
                        int count = GetCount(tablename);
                        //只有合计数据
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4}={5}", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.IdentityFieldName, count);
                    }
                    else if (!isNoDspSubtotalRow && isNoDspSumtotalRow)
                    {
                        // Summary only with the total hidden keeps every rollup row except the
                        // last; hiding roll-up rows also removes rows with grouping 1.
                        int count = GetCount(tablename);
                        //只有小记数据
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4}>0 AND {5}<>{6}", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName, this.ReportProperty.IdentityFieldName, count);
                        if (isNoDspRollUpRow)
                        {
                            strSQL += string.Format(" AND {0} <> 1", this.ReportProperty.GroupSummaryInfoData.GroupingFieldName);
                        }
                    }
                    else if (!isNoDspSubtotalRow && !isNoDspSumtotalRow)
                    {
                        //小记+合计
                        var count = GetCount(tablename);
                        // Summary only with both shown keeps every rollup row; when roll-up rows
                        // are hidden, grouping-1 rows are removed except the total.
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4}>0", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName);
                        if (isNoDspRollUpRow)
                        {
                            strSQL += string.Format(" AND ( {0} <> 1 OR {1} = {2} )", this.ReportProperty.GroupSummaryInfoData.GroupingFieldName, this.ReportProperty.IdentityFieldName, count);
                        }
                    }
                    else
                    {
                        // Summary only with both hidden: 1<>1 creates an empty table that still
                        // has all the columns.
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where 1<>1", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename);
                    }
                }
                else//不只查合计数据的情况
                {
                    // Details plus total: rows of level 0, or the last row.
                    if (isNoDspSubtotalRow && !isNoDspSumtotalRow)
                    {
                        //小记隐藏，合计显示
                        var count = GetCount(tablename);
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4}=0 OR {5}={6}", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName, this.ReportProperty.IdentityFieldName, count);
                    }
                    else if (!isNoDspSubtotalRow && isNoDspSumtotalRow)
                    {
                        //小记显示，合计隐藏
                        var count = GetCount(tablename);
                        // Everything except the total row; when roll-up rows are hidden,
                        // grouping-1 rows are removed as well.
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4}<>{5}", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.IdentityFieldName, count);
                        if (isNoDspRollUpRow)
                        {
                            strSQL += string.Format(" AND ( {0} <> 1 OR {1} = {2} )", this.ReportProperty.GroupSummaryInfoData.GroupingFieldName, this.ReportProperty.IdentityFieldName, count);
                        }
                    }
                    else if (!isNoDspSubtotalRow && !isNoDspSumtotalRow && isNoDspRollUpRow)
                    {
                        //小记和合计都显示，隐藏小计合计行
                        var count = GetCount(tablename);
                        // Everything shown but roll-up rows hidden: grouping-1 rows are removed
                        // and the total row is kept.
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4} <> 1 OR {5} = {6}", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.GroupSummaryInfoData.GroupingFieldName, this.ReportProperty.IdentityFieldName, count);
                    }
                    else
                    {
                        // Remaining case, with both subtotals and total hidden: only detail rows
                        // (level 0).
                        strSQL = string.Format("SELECT {0} {1} INTO {2} FROM {3} Where {4}=0", sbUsedColumns.ToString(), strIdentityFieldWithIndex, tempSumTableName, tablename, this.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName);
                    }
                }
                strSQL = DbQueryUtils.OptimizeSelectSQL(this.Context, strSQL, true);

                List<string> sqls = new List<string>();
                sqls.Add(strSQL);
                // The identity index is built on the new copy in the same batch, and the copy is
                // registered only after the batch has succeeded.
                sqls.Add(GetIdentityFieldIndexSQL(tempSumTableName));
                ExecuteBatch(sqls);
                DctSpecialTempSumTable[tablename] = tempSumTableName;
            }
            // A '##' filter string is cleared before paging the copy, so its extra condition is
            // not applied here; the cleared value stays on the filter object for later calls.
            if (filter.FilterParameter.FilterString.StartsWith("##"))
            {
                filter.FilterParameter.FilterString = string.Empty;
            }
            return this.GetData(this.DctSpecialTempSumTable[tablename], filter);
        }

        /// <summary>
        /// Same count query as GetRowsCount, run on the given table; the result is 0 when the
        /// reader returns no row.
        /// </summary>
        private int GetCount(string tablename)
        {
            string strcountsql = string.Format("SELECT ISNULL(COUNT(1),0) as fcount FROM {0}", tablename);

            int _sqlcount0 = 0;
            IDBService dbServicer = ServiceFactory.GetDBService(this.Context);
            using (IDataReader reader = dbServicer.ExecuteReader(this.Context, strcountsql))
            {
                if (reader.Read())
                {
                    _sqlcount0 = DBReaderUtils.GetValue<int>(reader, "fcount");
                }
                reader.Close();
            }
            return _sqlcount0;
        }

        protected DataTable GetData(string tableName, IRptParams filter)
        {
            string strSQL = "";
            // EndRow -1 means read to the end, i.e. every row from StartRow onward; otherwise the
            // inclusive identity range is read. Example: StartRow 1 and EndRow 50 give 'BETWEEN 1
            // AND 50'.
            if (filter.EndRow == -1)
            {
                // A filter string starting with '##' is treated as a marker: the text after those
                // two characters is ANDed in as an extra condition.
                if (!filter.FilterParameter.FilterString.StartsWith("##"))
                {
                    strSQL = string.Format("SELECT * FROM {0} WHERE {1}>= {2}  ", tableName, this.ReportProperty.IdentityFieldName, filter.StartRow);
                }
                else
                {
                    strSQL = string.Format("SELECT * FROM {0} WHERE {1}>= {2} AND ({3}) ", tableName, this.ReportProperty.IdentityFieldName, filter.StartRow, filter.FilterParameter.FilterString.Substring(2));//##号是前端清空快速过滤时没有清空{1}条件的特殊标识
                }
                strSQL = DbQueryUtils.OptimizeSelectSQL(this.Context, strSQL, true);
            }
            else
            {
                if (!filter.FilterParameter.FilterString.StartsWith("##"))
                {
                    strSQL = string.Format("SELECT * FROM {0} WHERE {1}  BETWEEN {2}  AND {3} ", tableName, this.ReportProperty.IdentityFieldName, filter.StartRow, filter.EndRow);
                }
                else
                {
                    strSQL = string.Format("SELECT * FROM {0} WHERE {1}  BETWEEN {2}  AND {3} AND ({4}) ", tableName, this.ReportProperty.IdentityFieldName, filter.StartRow, filter.EndRow, filter.FilterParameter.FilterString.Substring(2));//##号是前端清空快速过滤时没有清空{1}条件的特殊标识
                }
                strSQL = DbQueryUtils.OptimizeSelectSQL(this.Context, strSQL, true);
            }

            DataTable dt = GetListData(strSQL);
            // The result carries the name of the table it was read from.
            dt.TableName = tableName;
            return dt;
        }

        /// <summary>
        /// Same range logic as the other overload but with explicit bounds and no filter-string
        /// handling.
        /// </summary>
        protected DataTable GetData(string tableName, int startRow, int endRow)
        {
            string strSQL = "";
            if (endRow == -1)
            {
                strSQL = string.Format("SELECT * FROM {0} WHERE {1}>= {2} ", tableName, this.ReportProperty.IdentityFieldName, startRow);
            }
            else
            {
                strSQL = string.Format("SELECT * FROM {0} WHERE {1}  BETWEEN {2}  AND {3} ", tableName, this.ReportProperty.IdentityFieldName, startRow, endRow);
            }
            strSQL = DbQueryUtils.OptimizeSelectSQL(this.Context, strSQL, true);
            strSQL = string.Format("{0} --order by {1}", strSQL, ReportProperty.IdentityFieldName);

            DataTable dt = GetListData(strSQL);
            dt.TableName = tableName;
            return dt;
        }

        /// <summary>
        /// Only the first table of the returned data set is used.
        /// </summary>
        protected override DataTable GetListData(string sSQL)
        {
            DataSet ds = GetDBService().ExecuteDataSet(this.Context, sSQL);
            return ds.Tables[0];
        }

        /// <summary>
        /// Standard dispose pattern: the actual work is done in Dispose(bool), and finalization is
        /// suppressed afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first return at once.
            if (disposed) return;

            //清除托管资源
            if (_dtSourceClone != null) _dtSourceClone.Dispose();

            //清除非托管资源
            this.ResetVaribale();

            disposed = true;
        }
        /// <summary>获取级次所需列
        /// </summary>
        private void GetLevelColumns(SummaryField field, SummaryField summaryField = null)
        {
            // The field is recorded first, then the group-level table is asked for its depth; a
            // depth of 0, or a field whose scales are both 0, adds no level columns.
            _groupSummaryStandInfo.GroupField = field.Field;
            int _gLength = GetGroupLength();
            if (_gLength == 0) { return; }
            if (field.MinScale == 0 && field.MaxScale == 0) return;
            // Clamps the scales in place to the range 1..depth before the loop runs.
            CheckGroupScale(field, _gLength);
            // One column per level. Example: MinScale 2 and MaxScale 3 add FGROUP2 and FGROUP3,
            // join B2 and B3 on the group _L table for the user's locale, select B2.FNAME AS
            // FGROUP2NAME and B3.FNAME AS FGROUP3NAME, and map each FGROUPn to its name column for
            // display.
            for (int i = field.MinScale; i <= field.MaxScale; i++)
            {

                string groupField = "FGROUP" + i;
                _groupSummaryStandInfo.LevelGroupColumns += groupField + ",";
                string groupName = ResManager.LoadKDString("级次", "002023030014326", SubSystemType.FORM) + i;
                // The header caption is a field name followed by the localized level text and the
                // level number; when a property field led to this grouping, that field's name is
                // used.
                ListHeader currentHeader = this.DynamicHeader.DynamicGroupHeader.AddChild(groupField, new LocaleValue(summaryField == null ? field.Field.Name + groupName : summaryField.Field.Name + groupName, this.Context.UserLocale.LCID));
                currentHeader.ColIndex = i;
                _sbLeftGroupTables.AppendFormat(" LEFT JOIN {0}_l B{1} on B{1}.FID=A.FGROUP{1} AND B{1}.FLocaleId={2} ", _groupSummaryStandInfo.BaseDataGroupTableName, i, this.Context.UserLocale.LCID);
                _sbGroupColumnNames.AppendFormat(",B{0}.FNAME AS FGROUP{0}NAME", i);
                if (!this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.ContainsKey(groupField)) //GROUP字段
                {
                    this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.Add(groupField, string.Format("FGROUP{0}NAME", i));
                }
            }
            // The trailing comma is removed, so 'FGROUP2,FGROUP3,' becomes 'FGROUP2,FGROUP3'.
            if (_groupSummaryStandInfo.LevelGroupColumns.Length > 0) _groupSummaryStandInfo.LevelGroupColumns = _groupSummaryStandInfo.LevelGroupColumns.Substring(0, _groupSummaryStandInfo.LevelGroupColumns.Length - 1);

        }

        private void CheckGroupScale(SummaryField field, int gLength)
        {
            // Example with depth 3: MinScale 0 and MaxScale 5 become 1 and 3; MinScale 4 and
            // MaxScale 2 become 2 and 2, since MinScale is first capped at 3 and then lowered to
            // MaxScale.
            if (field.MinScale <= 0) field.MinScale = 1;
            if (field.MaxScale <= 0) field.MaxScale = 1;

            if (field.MaxScale > gLength) field.MaxScale = gLength;
            if (field.MinScale > gLength) field.MinScale = gLength;

            if (field.MinScale > field.MaxScale) field.MinScale = field.MaxScale;
        }

        private int GetGroupLength()
        {
            int _sqlcount0 = 0;
            // Depth is the largest count of '.' characters in FFULLPARENTID, so a value with two
            // dots gives 2; a NULL maximum reads as an empty string and leaves the result at 0.
            string strcountsql = string.Format(@"SELECT  MAX(LEN(FFULLPARENTID)-LEN(REPLACE(FFULLPARENTID,'.','')))  AS GROUPLENGTH FROM {0} C", _groupTable);
            IDBService dbServicer = ServiceFactory.GetDBService(this.Context);
            using (IDataReader reader = dbServicer.ExecuteReader(this.Context, strcountsql))
            {
                while (reader.Read())
                {
                    if (reader["GROUPLENGTH"].ToString().Length > 0)
                        _sqlcount0 = Convert.ToInt32(reader["GROUPLENGTH"].ToString());
                }
                reader.Close();
            }
            return _sqlcount0;
        }

        /// <summary>创建分组汇总数据
        /// </summary>
        /// <returns>返回分组汇总后的表名</returns>
        protected override string CreateGroupSummaryData(IRptParams filter, string tablename)
        {
            // Must run first: it resets every shared builder and cache that the helpers below
            // append to.
            InitProperty();
            _sourceTableName = tablename;

            // Summary columns from the filter take precedence and the IDE metadata list is the
            // fallback; with neither, the source table is returned unchanged.
            List<Core.Report.SummaryField> listSummaryField = GetSummaryColumnInfo(filter);
            if ((listSummaryField == null || listSummaryField.Count == 0)) listSummaryField = this.GetIDEMetaSummaryFields();
            if ((listSummaryField == null || listSummaryField.Count == 0)) return tablename;

            // Only the column names of this one-row read are used: they seed the set of columns
            // that are neither summed nor grouped.
            string strSQL = String.Format("SELECT Top 1 * FROM {0}", tablename);
            _dtSourceClone = GetDBService().ExecuteDataSet(this.Context, strSQL).Tables[0];
            if (_dtSourceClone.Columns.Count > 0) foreach (DataColumn column in _dtSourceClone.Columns) _listNoSummaryAndGroupColumns.Add(column.ColumnName);
            string strSourceTableCloumnsA = "";
            string summaryColumnsA = "";
            // Builds 'A.F1,A.F2' for the summed columns and removes them, and afterwards the
            // identity column, from that set.
            foreach (Core.Report.SummaryField field in listSummaryField)
            {
                strSourceTableCloumnsA += "A." + field.Key + ",";
                if (_listNoSummaryAndGroupColumns.Contains(field.Key)) _listNoSummaryAndGroupColumns.Remove(field.Key);
            }
            if (strSourceTableCloumnsA.Length > 0) summaryColumnsA = strSourceTableCloumnsA.Substring(0, strSourceTableCloumnsA.Length - 1);
            if (_listNoSummaryAndGroupColumns.Contains(this.ReportProperty.IdentityFieldName)) _listNoSummaryAndGroupColumns.Remove(this.ReportProperty.IdentityFieldName);


            // Collects group columns, joins and any hierarchy levels into the shared builders;
            // GetGroupString then removes the grouped columns from the pass-through set.
            SetCustomGroupInfo(filter, tablename);
            string summaryColumsSQL = GetSummaryColumsSQL(listSummaryField);
            Dictionary<string, object> customOption = filter.FilterParameter.CustomOption;
            string sGroupString = filter.FilterParameter.GroupbyString;
            // An empty requested group-by falls back to the report default, upper-cased and
            // normalized in the same way.
            sGroupString = GetGroupString(sGroupString, customOption);
            if (string.IsNullOrEmpty(sGroupString) && ReportProperty.GroupSummaryInfoData.DefaultGroupbyString != null)
            {
                sGroupString = ReportProperty.GroupSummaryInfoData.DefaultGroupbyString.ToUpperInvariant();
                sGroupString = GetGroupString(sGroupString, customOption);
            }


            // Two new names. Because of the argument order below, the union of detail and rollup
            // rows is created under tmpSummaryTable and the final numbered table under
            // tmpTableDetailAndSummaryData, which is why the latter is returned and the former
            // dropped.
            string tmpTableDetailAndSummaryData = GetTableName(); //去掉总计的明细
            string tmpSummaryTable = GetTableName();
            // The union table is created while this call runs; the SQL it returns builds the final
            // table from that union.
            string sSQLAboutSummary = GetGroupSummarySQL(filter, tablename, tmpSummaryTable,
                summaryColumsSQL, summaryColumnsA, ref sGroupString, tmpTableDetailAndSummaryData);
            // An empty group list means nothing is grouped, so the source table is kept and no
            // union table was created.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sGroupString)) return tablename;

            List<string> listSql = new List<string>();
            listSql.Add(sSQLAboutSummary);
            string identitySQL = this.GetIdentityFieldIndexSQL(tmpTableDetailAndSummaryData);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(identitySQL))
            {
                listSql.Add(identitySQL);
            }
            ExecuteBatch(listSql);
            // After the final table exists, the group-level table (if any), the source table and
            // the union table are dropped.
            HashSet<string> tables = new HashSet<string>();
            if (_groupTable.Length > 0)
            {
                tables.Add(_groupTable);
            }
            tables.Add(tablename);
            tables.Add(tmpSummaryTable);
            DropTable(tables);
            tablename = tmpTableDetailAndSummaryData;
            return tablename;
        }

        private string GetGroupSummarySQL(IRptParams filter, string tablename, string tmpTableDetailAndSummaryData,
            string tempSummaryCloumnsSQL, string summaryColumnsA, ref string groupString, string tmpSummaryTable)
        {
            // sSQL first holds the grouping source '(Select A.* [levels] [property columns] From
            // <source> A [joins])'; it is used as a derived table only when something was joined.
            StringBuilder sSQL = new StringBuilder();
            StringBuilder sbSummary = new StringBuilder();
            StringBuilder sFromSQL = new StringBuilder();
            bool bIsJoinTable = false; //标识是否关联了表

            sSQL.Append("(Select A.* ");
            sFromSQL.AppendFormat(" From {0} A", tablename);


            // Hierarchical grouping adds the FGROUPn level columns to the select list and to both
            // group lists.
            if (_groupTable.Length > 0)
            {
                if (_groupSummaryStandInfo.LevelGroupColumns.Length > 0)
                {
                    bIsJoinTable = true;
                    sSQL.AppendFormat(",{0} ", _groupSummaryStandInfo.LevelGroupColumns);
                    // Level columns are placed right after the leading summary rows that are still
                    // grouped. Example: rows FA, FB, FC with group keys FA,FC stop counting at FB
                    // (count 1), so the keys become FA,FGROUP1,FGROUP2,FC.
                    var listsummaryCloumns = filter.FilterParameter.SummaryRows.Select(n => n.Field.Key).ToList();

                    var _nListSummaryRows = groupString.Split(',');
                    var listGroupKeys = _nListSummaryRows.Where(n => !string.IsNullOrEmpty(n)).ToList();

                    var _sbSummaryRows = _sbGroupColumns.ToString().Split(',');
                    var listGroupColumns = _sbSummaryRows.Where(n => !string.IsNullOrEmpty(n)).ToList();
                    int count = 0;
                    foreach (var column in listsummaryCloumns)
                    {
                        if (!listGroupKeys.Contains(column))
                            break;
                        count++;
                    }
                    listGroupKeys.Insert(count, _groupSummaryStandInfo.LevelGroupColumns);
                    listGroupColumns.Insert(count, _groupSummaryStandInfo.LevelGroupColumns);
                    groupString = "," + string.Join(",", listGroupKeys) + ",";
                    _sbGroupColumns = new StringBuilder("," + string.Join(",", listGroupColumns) + ",");
                }
                // The joins run source → lookup table (B) → sub-head table (Z) when the group
                // field sits on a sub-head → base data group table (C) → group-level table (D)
                // keyed by group id.
                if (this.singleGroupField != null)
                {
                    sFromSQL.AppendFormat(" Left Join {0} B On B.{1}=A.{2} ", ((ILookUpField)_groupSummaryStandInfo.GroupField).LookUpObject.TableName, ((ILookUpField)_groupSummaryStandInfo.GroupField).LookUpObject.PkFieldName, _groupSummaryStandInfo.GroupField.Key);

                    if (this.singleGroupField.Entity is SubHeadEntity)
                    {
                        sFromSQL.AppendFormat(" Left Join {0} Z On Z.{1}=B.{1} ", this.singleGroupField.Entity.TableName, ((ILookUpField)_groupSummaryStandInfo.GroupField).LookUpObject.PkFieldName);
                        sFromSQL.AppendFormat(" Left Join {0} C On C.FID=Z.{1} ", _groupSummaryStandInfo.BaseDataGroupTableName, this.singleGroupField.FieldName);
                    }
                    else
                    {
                        sFromSQL.AppendFormat(" Left Join {0} C On C.FID=B.{1} ", _groupSummaryStandInfo.BaseDataGroupTableName, this.singleGroupField.FieldName);
                    }
                    sFromSQL.AppendFormat(" Left Join {0} D On D.FID=C.FID ", _groupTable);
                }
            }

            if (_sbLeftBaseDataFieldTables.ToString().Length > 0)
            {
                bIsJoinTable = true;
                sFromSQL.Append(_sbLeftBaseDataFieldTables.ToString());
            }

            if (_sbLeftBasePropertyFieldTables.ToString().Length > 0)
            {
                bIsJoinTable = true;
                sFromSQL.Append(_sbLeftBasePropertyFieldTables.ToString());
            }

            if (_sbBasePropertyFields.ToString().Length > 0)
            {
                bIsJoinTable = true;
                sSQL.Append(_sbBasePropertyFields.ToString());
            }

            sSQL.Append(sFromSQL.ToString());
            sSQL.Append(")");

            // Throws if a group key is a known display field that is missing from the report's
            // column list.
            CheckIsAllowGroupSummary(filter, groupString);

            /***********************如果有分组列没有选择则返回原表****************************************/
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupString)) return "";
            /****************************************/
            groupString = groupString.Substring(1, groupString.Length - 2);
            // Both lists lose their wrapping commas, e.g. ',FA,FB,' becomes 'FA,FB'; the trimmed
            // group list is published as DynamicFilterGroupbyString, which paging and
            // GetSourceTableCloumns read later.
            _sbGroupColumns = new StringBuilder(_sbGroupColumns.ToString().Substring(1, _sbGroupColumns.ToString().Length - 2));
            //分组的列定义为分组为分组列表
            this.ReportProperty.GroupSummaryInfoData.DynamicFilterGroupbyString = groupString;

            // Rollup query: group columns, a row number per first group column as the level,
            // GROUPING of the last group column, and the summary expressions, with the optional
            // SumFilter applied before grouping.
            sbSummary.AppendFormat("Select {0}", GetFormatGroupString(groupString));
            if (tempSummaryCloumnsSQL.Length > 0)
            {
                sbSummary.AppendFormat(",{0}", tempSummaryCloumnsSQL);
            }

            sbSummary.AppendFormat(" From {0} F ", bIsJoinTable ? sSQL.ToString() : tablename);
            if (!ObjectUtils.IsNullOrEmpty(filter.SumFilter))
                sbSummary.AppendFormat(" Where {0} ", filter.SumFilter);

            // WITH ROLLUP adds a subtotal row for each prefix of the group list plus one grand
            // total row, with the rolled-up group columns set to NULL.
            sbSummary.AppendFormat(" GROUP BY {0} WITH ROLLUP ", groupString);
            sSQL.Clear();
            string goupColumnsA = "";
            string orderBy = "";
            // goupColumnsA is the A.-prefixed group list; orderBy sorts each group's values with
            // NULLs last, so rollup rows follow the details they summarize.
            GetGroupTableCloumns(filter, groupString, out goupColumnsA, out orderBy);

            // The final table's identity is a fresh ROW_NUMBER in that order, so identity ranges
            // page through detail and subtotal rows together.
            string strIdentityFieldWithIndex = " ROW_NUMBER() OVER(ORDER BY {0} ) " + this.ReportProperty.IdentityFieldName + " ";
            strIdentityFieldWithIndex = string.Format(strIdentityFieldWithIndex, orderBy);


            sSQL.AppendFormat(@"SELECT C.*,{1} INTO {0} FROM (SELECT A.*{2} FROM ", tmpSummaryTable, strIdentityFieldWithIndex, _sbGroupColumnNames.ToString());
            // Runs at once, creating the union table that the SQL built below reads from.
            CreateDetailAndSummaryTempTable(summaryColumnsA, sbSummary, sFromSQL, goupColumnsA, tmpTableDetailAndSummaryData);
            // The final SELECT adds level names through the Bn joins plus the analyzer joins and
            // numbers the rows into the result table.
            sSQL.AppendFormat(@" {0} A  
                            {1} 
                            {2} 
                            {3}) C                         
                            ORDER BY {4} ",
                            tmpTableDetailAndSummaryData, _sbLeftGroupTables.ToString(), _sbLeftBaseDataFieldTables, _sbLeftBaseDataFieldLTables.ToString(), orderBy);
            return DbQueryUtils.OptimizeSelectSQL(this.Context, sSQL.ToString(), true);
        }

        private void CreateDetailAndSummaryTempTable(string summaryColumnsA, StringBuilder sbSummary,
            StringBuilder sFromSQL, string goupColumnsA, string tmpTableDetailAndSummaryData)
        {
            StringBuilder sbSQL = new StringBuilder();


            // Detail half: pass-through columns as A.col plus the identity copied to <identity>2,
            // which stays NULL on rollup rows and serves as the last sort key.
            string strSourceTableCloumnsA = GetSourceTableCloumns(_listNoSummaryAndGroupColumns, 0);

            sbSQL.AppendFormat(@"SELECT  A.* INTO {0} FROM ( SELECT  DISTINCT {1}", tmpTableDetailAndSummaryData, strSourceTableCloumnsA);
            string groupColumnsA2 = goupColumnsA;
            if (summaryColumnsA.Length > 0)
            {
                if (strSourceTableCloumnsA.Length > 0)
                {
                    sbSQL.AppendFormat(",{0}", summaryColumnsA);
                }
                else
                {
                    sbSQL.AppendFormat("{0}", summaryColumnsA);
                }
                // The rollup half selects summary columns before group columns, so the detail half
                // adds summary columns and then group columns in the same order to line the UNION
                // up column for column.
                groupColumnsA2 = summaryColumnsA + "," + groupColumnsA2;
            }
            if (_sbGroupColumns.Length > 0) { sbSQL.AppendFormat(",{0}", _sbGroupColumns); }
            // The constant columns below always need a comma in front of them.
            if (!sbSQL.ToString().EndsWith(",")) { sbSQL.Append(","); }

            // Rollup half of the pass-through columns: NULL, or a display value joined back for a
            // grouped column (see GetSourceTableCloumns).
            string strSourceTableCloumnsNull = GetSourceTableCloumns(_listNoSummaryAndGroupColumns, 1);
            // Detail rows get level 0 and grouping -1, keeping them apart from rollup rows (level
            // 1 or more, grouping 0 or 1). Details come from the source and its joins with
            // DISTINCT, rollups from the rollup query joined to _sFromConnSourceTable, and the
            // whole is ordered by <identity>2.
            sbSQL.AppendFormat(@"0 AS {0},-1 AS {8}
                            {1} 
                            UNION ALL
                            SELECT {7} {2} {3},{0}, {8} 
                            FROM ({4}) A 
                            {5}) A 
                            ORDER BY A.{6}2 ", this.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName, sFromSQL.ToString(), ObjectUtils.IsNullOrEmpty(strSourceTableCloumnsNull) ? "" : strSourceTableCloumnsNull + ",", groupColumnsA2, sbSummary.ToString(), _sFromConnSourceTable.ToString(), this.ReportProperty.IdentityFieldName, "", this.ReportProperty.GroupSummaryInfoData.GroupingFieldName);

            List<string> listSql = new List<string>();
            listSql.Add(sbSQL.ToString());
            try
            {
                ExecuteBatch(listSql);
            }
            catch (Exception ex)
            {
                // Error number 421 on the inner SqlException becomes a localized KDException
                // asking the user to hide that column; any other failure is rethrown unchanged.
                SqlException sqlEx = ex.InnerException as SqlException;
                if (sqlEx != null && sqlEx.Number == 421)
                {
                    throw new KDException("BOS", ResManager.LoadKDString("图片(数据库)等类型不支持分组汇总，请在过滤方案显示隐藏列中取消该字段后重新查询。", "002023000008011", SubSystemType.FORM));
                }
                else
                {
                    throw;
                }
            }
            // The report is marked as grouped only after the union table exists.
            this.ReportProperty.IsGrouping = true;
        }

        private string GetGroupString(string groupString, Dictionary<string, object> option)
        {
            // Null or empty input is returned as it is.
            if (!String.IsNullOrEmpty(groupString))
            {
                bool isRemainDiffKeyLookUpField = false;
                List<Tuple<BasePropertyField, ILookUpField, GroupField>> groupInfos = null;

                string[] arrGroupStrings = groupString.Split(',');
                List<string> listSummaryColumns = new List<string>();

                string sSummaryColumns2 = ",";
                bool hasRomoved = false;

                // With SummaryFieldInfos in the options, the first key that belongs to one of
                // those property fields is dropped from the group list; later matches stay.
                if (option != null && option.ContainsKey("SummaryFieldInfos"))
                {
                    isRemainDiffKeyLookUpField = true;
                    groupInfos = option["SummaryFieldInfos"] as List<Tuple<BasePropertyField, ILookUpField, GroupField>>;
                }

                for (int i = 0; i < arrGroupStrings.Length; i++)
                {
                    string sgroup = arrGroupStrings[i];
                    if (isRemainDiffKeyLookUpField)
                    {
                        if (groupInfos.Any(p => p.Item1.Key.Equals(sgroup)) && !hasRomoved)
                        {
                            hasRomoved = true;
                            sgroup = "";
                        }
                    }

                    // Duplicates and blanks are skipped, and each grouped key is removed from the
                    // pass-through column set.
                    if (!listSummaryColumns.Contains(sgroup) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sgroup))//不要用重复定义了的分组字段名
                    {
                        listSummaryColumns.Add(sgroup);
                    }

                    if (_listNoSummaryAndGroupColumns.Contains(sgroup) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sgroup))
                    {
                        _listNoSummaryAndGroupColumns.Remove(sgroup);
                    }
                }

                // Example: 'FA,FB,FA' becomes ',FA,FB,'; if nothing remains the result is empty,
                // which callers treat as no grouping.
                foreach (string strSC in listSummaryColumns)
                {
                    sSummaryColumns2 = sSummaryColumns2 + strSC + ",";
                }
                if (sSummaryColumns2 == ",")
                {
                    return string.Empty;
                }
                groupString = sSummaryColumns2;
            }
            return groupString;
        }

        /// <summary>
        /// Replaces every shared builder and cache with a fresh instance; the metadata cache and
        /// the column set compare keys case-insensitively.
        /// </summary>
        private void InitProperty()
        {
            _groupTable = "";
            _sFromConnSourceTable = new StringBuilder();
            _listNoSummaryAndGroupColumns = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            _groupSummaryStandInfo = new GroupSummaryStandInfo();
            _groupSummaryStandInfo.BaseDataGroupTableName = String.Empty;
            _groupSummaryStandInfo.LevelGroupColumns = String.Empty;
            _sbLeftGroupTables = new StringBuilder();
            _sbGroupColumnNames = new StringBuilder();
            _sbLeftBasePropertyFieldTables = new StringBuilder();
            _sbBasePropertyFields = new StringBuilder();
            _sbBaseDataFieldNames = new StringBuilder();
            _sbLeftBaseDataFieldLTables = new StringBuilder();
            _sbLeftBaseDataFieldTables = new StringBuilder();
            _sbGroupColumns = new StringBuilder();
            _metadataList = new Dictionary<string, IBusinessMetadata>(StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 支持快速过滤与汇总关联。且汇总列 索引表名一致。
        /// </summary>
        /// <param name="groupField"></param>
        /// <param name="index"></param>
        private void SetCustomGroupInfoFromLookUpField(ref SummaryField groupField, int index, SummaryField field, SummaryField orginalSummaryField, bool flag = false, bool check = false)
        {
            // With check set and no group field chosen yet, this field may become the hierarchy: a
            // GroupField is used directly, and a base data field that supports grouping is
            // accepted.
            IFieldAnalyze fieldAnalyze = null;
            string fKeyUpper = orginalSummaryField.Key.ToUpperInvariant();
            if (check && groupField == null)
            {
                if (field.Field is GroupField)
                {

                    _groupSummaryStandInfo.BaseDataGroupTableName = ((GroupField)field.Field).TableName;
                    singleGroupField = (GroupField)field.Field;

                    groupField = field;//更改分组字段
                }
                else if (field.Field is BaseDataField)
                {
                    BaseDataField lookField = (BaseDataField)field.Field;
                    if (field.SupportGroup == 1 || lookField.SupportGroup == 1)//要考虑是否是本身可以支持分组汇总类型的列
                    {

                        if (lookField.LookUpObject != null && !string.IsNullOrEmpty(lookField.LookUpObject.TableName))
                        {
                            // When the base data field stands in for a property field, the
                            // GroupField matching that property on the lookup form supplies the
                            // group table.
                            if ((orginalSummaryField.Field is BasePropertyField))
                            {
                                FormMetadata meta = GetLookUpMeta(field, fKeyUpper);

                                List<GroupField> listFields = meta.BusinessInfo.GetFieldList().OfType<GroupField>().ToList();


                                string groupKey = ((BasePropertyField)orginalSummaryField.Field).SrcDisplayFieldName;

                                singleGroupField = listFields.FirstOrDefault(s => StringUtils.EqualsIgnoreCase(s.Key, groupKey));
                            }
                            if (singleGroupField != null)
                            {
                                _groupSummaryStandInfo.BaseDataGroupTableName = singleGroupField.TableName;
                            }
                        }
                        // groupField is set even when no GroupField was found, so later lookup
                        // fields are no longer considered and the grouping then has no levels.
                        groupField = field;
                    }
                }
            }

            // With flag set, the lookup analyzer adds group columns (skipped if the same text is
            // already present), field names and joins.
            if (flag)
            {
                fieldAnalyze = ListFieldAnalyzePolicies[typeof(ILookUpField)] as IFieldAnalyze;
                fieldAnalyze.Analyze(field.Field, field.Field, index);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.GroupColumns) && !_sbGroupColumns.ToString().Contains(fieldAnalyze.GroupColumns))
                {
                    _sbGroupColumns.Append(fieldAnalyze.GroupColumns);
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.BaseDataFieldNames))
                {
                    _sbBaseDataFieldNames.Append(fieldAnalyze.BaseDataFieldNames);
                }

                // The base data join is left out for the field currently chosen as the group
                // field.
                if ((groupField == null || !StringUtils.EqualsIgnoreCase(fKeyUpper, groupField.Key)) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.LeftBaseDataFieldTables))//如果这个字段不是当前分组字段;
                {
                    _sbLeftBaseDataFieldTables.Append(fieldAnalyze.LeftBaseDataFieldTables);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.LeftBaseDataFieldLTables))
                {
                    _sbLeftBaseDataFieldLTables.Append(fieldAnalyze.LeftBaseDataFieldLTables);
                }
            }
        }

        private FormMetadata GetLookUpMeta(SummaryField field, string fKeyUpper)
        {
            FormMetadata meta;
            // Metadata is cached under the upper-cased key of the original summary field.
            if (!_metadataList.ContainsKey(fKeyUpper))
            {
                var metaDataService = ServiceFactory.GetMetaDataService(this.Context);
                meta = metaDataService.Load(this.Context, ((ILookUpField)field.Field).LookUpObject.FormId) as FormMetadata;
                _metadataList.Add(fKeyUpper, meta);
            }
            else
            {
                meta = _metadataList[fKeyUpper] as FormMetadata;
            }

            return meta;
        }

        /// <summary>
        ///不要直接用DataTable表去物健键值依赖用键值对。这样效率高些;
        /// </summary>
        private void SetCustomGroupInfoFromBaseDataPropertyField(int index, SummaryField field, IRptParams filter)
        {
            IFieldAnalyze fieldAnalyze = null;
            string fKeyUpper = field.Key.ToUpperInvariant();
            // If the property already exists as a source column it is grouped directly; otherwise
            // it is joined from its base data form in the same way AnalyzeDspCloumn does.
            if (!_listNoSummaryAndGroupColumns.Contains(fKeyUpper))
            {
                // The controlling base data field is searched in GroupFieldList, and the metadata
                // cache here is keyed by ControlFieldKey.
                var baseDataField = filter.FilterFieldInfo.GroupFieldList.Find(f => StringUtils.EqualsIgnoreCase(f.Key, field.Field.ControlFieldKey)) as ILookUpField;
                AbstractBusinessMetadata meta;
                if (!_metadataList.ContainsKey(field.Field.ControlFieldKey))
                {
                    var metaDataService = ServiceFactory.GetMetaDataService(this.Context);
                    meta = metaDataService.Load(this.Context, baseDataField.LookUpObject.FormId);
                    _metadataList.Add(field.Field.ControlFieldKey, meta);
                }
                else
                {
                    meta = _metadataList[field.Field.ControlFieldKey] as AbstractBusinessMetadata;
                }
                Field destField = (meta as FormMetadata).BusinessInfo.GetField(((BasePropertyField)field.Field).SrcDisplayFieldName);
                string tablename4DestField = destField.TableName;
                // Multi-language properties join the _L table for the user's locale, group fields
                // join the group table and its _L table, and anything else joins the lookup table
                // directly.
                if (destField is MultiLangTextField)
                {
                    tablename4DestField += "_L";
                    _sbLeftBaseDataFieldTables.AppendFormat(" LEFT JOIN {0} F{3} ON F{3}.{1}=A.{2} AND F{3}.FlocaleId={4} ", tablename4DestField, ((ILookUpField)baseDataField).LookUpObject.PkFieldName, field.Field.ControlFieldKey, index, this.Context.UserLocale.LCID);
                }
                else if (destField is GroupField)
                {
                    var groupField = destField as GroupField;
                    _sbLeftBaseDataFieldTables.AppendFormat(" LEFT JOIN {0} FL{3} ON FL{3}.{1}=A.{2}", groupField.TableName, groupField.LookUpObject.PkFieldName, field.Field.ControlFieldKey, index);
                    _sbLeftBaseDataFieldTables.AppendFormat(" LEFT JOIN {0}_L F{3} ON F{3}.{1}=FL{3}.{2} and F{3}.FlocaleId = {4}", groupField.TableName, groupField.LookUpObject.PkFieldName, groupField.LookUpObject.PkFieldName, index, this.Context.UserLocale.LCID);

                }
                else
                {
                    _sbLeftBaseDataFieldTables.AppendFormat(" LEFT JOIN {0} F{3} ON F{3}.{1}=A.{2} ", tablename4DestField, ((ILookUpField)baseDataField).LookUpObject.PkFieldName, field.Field.ControlFieldKey, index);
                }

                // The property is registered as an extra header column under its upper-cased key.
                this.DynamicHeader.DynamicExtHeader.AddChild(fKeyUpper, field.Caption);

                foreach (Type key in ListFieldAnalyzePolicies.Keys)
                {
                    if (key.Name == destField.GetType().Name)
                    {
                        fieldAnalyze = ListFieldAnalyzePolicies[key] as IFieldAnalyze;
                        break;
                    }
                }
                if (fieldAnalyze == null)
                {
                    fieldAnalyze = ListFieldAnalyzePolicies[typeof(TextField)] as IFieldAnalyze;
                }
                fieldAnalyze.Analyze(field.Field, destField, index);

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.BasePropertyFields))
                {
                    _sbBasePropertyFields.Append(fieldAnalyze.BasePropertyFields);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.GroupColumns))
                {
                    _sbGroupColumns.Append(fieldAnalyze.GroupColumns);

                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.LeftBasePropertyFieldTables))
                {
                    _sbLeftBasePropertyFieldTables.Append(fieldAnalyze.LeftBasePropertyFieldTables);
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.LeftBaseDataFieldLTables))
                {
                    _sbLeftBaseDataFieldLTables.Append(fieldAnalyze.LeftBaseDataFieldLTables);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAnalyze.BaseDataFieldNames))
                {
                    _sbBaseDataFieldNames.Append(fieldAnalyze.BaseDataFieldNames);
                }
            }
            else
            {
                _sbGroupColumns.AppendFormat("A.{0},", fKeyUpper);
            }
        }

        private bool CheckILookUpFieldForGroup(List<SummaryField> SummaryRows, List<Tuple<BasePropertyField, ILookUpField, GroupField>> groupinfos)
        {
            // Returns false as soon as one summary row's field is, by reference, the property
            // field of a SummaryFieldInfos tuple, and true for an empty or null row list; false
            // stops lookup rows from competing for the hierarchy.
            bool flag = true;
            if (SummaryRows == null || SummaryRows.Count == 0)
                return flag;
            foreach (var rows in SummaryRows)
            {
                if (rows.Field is BasePropertyField)
                {
                    if (groupinfos.Any(p => p.Item1 == rows.Field))
                    {
                        flag = false;
                        break;
                    }
                }
            }

            return flag;
        }

        private void SetCustomGroupInfo(IRptParams filter, string dataTempTable)
        {
            // Default display-instead columns are copied into the dynamic set first, so
            // GetSourceTableCloumns can bring their values onto rollup rows.
            if (this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Count > 0)
            {
                foreach (var item in this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns)
                {
                    this.ReportProperty.DspInsteadColumnsInfo.AddDynamicFilterDspInsteadColumns(item.Key, item.Value);
                }
            }
            int index = 0;
            bool isALedByLookUp = false;//添加标识符，使得项目组如果是快速过滤条件时，有此标识，则仅关联一个
            SummaryField singleField = null;
            SummaryField singleFieldNew = null;
            SummaryField fSingle = null;
            List<Tuple<BasePropertyField, ILookUpField, GroupField>> groupinfos = new List<Tuple<BasePropertyField, ILookUpField, GroupField>>();
            Dictionary<string, object> customOption = filter.FilterParameter.CustomOption;
            bool isfilteraboutgroupinfo = true;
            //支持快速过滤，那么以快速过滤统一处理处理
            if (customOption != null && customOption.ContainsKey("SummaryFieldInfos"))
            {
                groupinfos = (customOption["SummaryFieldInfos"] as List<Tuple<BasePropertyField, ILookUpField, GroupField>>);
                isfilteraboutgroupinfo = this.CheckILookUpFieldForGroup(filter.FilterParameter.SummaryRows, groupinfos);
            }

            if (filter.FilterParameter.SummaryRows != null && filter.FilterParameter.SummaryRows.Count > 0)
            {
                // Cleared for each run; the first qualifying field sets it.
                singleGroupField = null;
                foreach (SummaryField field in filter.FilterParameter.SummaryRows)
                {
                    // A lookup field may become the hierarchy field (singleField is passed by
                    // reference and set once) and also adds its own group columns.
                    if (field.Field is ILookUpField)
                    {
                        this.SetCustomGroupInfoFromLookUpField(ref singleField, index, field, field, true, isfilteraboutgroupinfo);
                    }
                    else if (field.Field is BasePropertyField)
                    {
                        if (groupinfos != null)
                        {
                            // Only the first summary row whose property field appears in
                            // SummaryFieldInfos is replaced by a SummaryField built from the
                            // tuple's base data field, keeping the row's scales; it adds no group
                            // columns of its own.
                            if (groupinfos.Any(p => p.Item1 == field.Field) && !isALedByLookUp)
                            {
                                fSingle = field;
                                isALedByLookUp = true;
                                Tuple<BasePropertyField, ILookUpField, GroupField> tuple = groupinfos.FirstOrDefault(p => p.Item1 == field.Field);

                                singleFieldNew = new SummaryField();
                                var baseDataField = (BaseDataField)tuple.Item2;
                                singleFieldNew.Caption = baseDataField.Name;
                                singleFieldNew.FieldName = singleFieldNew.Key = baseDataField.Key;
                                singleFieldNew.MinScale = field.MinScale;
                                singleFieldNew.MaxScale = field.MaxScale;
                                singleFieldNew.Field = (Field)tuple.Item2;
                                singleFieldNew.SupportGroup = 1;
                                this.SetCustomGroupInfoFromLookUpField(ref singleField, index, singleFieldNew, field, false, true);

                                index++;
                                continue;
                            }
                        }

                        //不是基础资料字段，是基础资料属性字段
                        //这种情况需要建立基础资料物理表关联，建立分组扩展
                        this.SetCustomGroupInfoFromBaseDataPropertyField(index, field, filter);
                    }
                    else
                    {
                        // Any other field groups by its own source column.
                        this._sbGroupColumns.AppendFormat("A.{0},", field.Key.ToUpperInvariant());
                    }
                    index++;
                }
            }
            else if (!string.IsNullOrEmpty(this.ReportProperty.GroupSummaryInfoData.DefaultGroupbyString))
            {
                // Without summary rows, the report's default group-by supplies the columns.
                string[] arrGroupby = this.ReportProperty.GroupSummaryInfoData.DefaultGroupbyString.Split(',');
                for (int i = 0; i < arrGroupby.Length; i++)
                {
                    this._sbGroupColumns.AppendFormat("A.{0},", arrGroupby[i].ToUpperInvariant());
                }
            }


            if (_sbGroupColumns.ToString().Length > 0)
            {
                // The leading comma turns the builder into ',A.X,A.Y,', so GetGroupSummarySQL can
                // split it and strip both ends.
                _sbGroupColumns.Insert(0, ",");
            }

            // A hierarchy needs both a group table name and a GroupField; the group-level table is
            // then built, limited to the group ids present in the data when
            // ReportGroupLevelOptimize is on.
            if (_groupSummaryStandInfo.BaseDataGroupTableName.Length > 0 && singleGroupField != null)
            {
                IBusinessDataService bdService = ServiceFactory.GetBusinessDataService(this.Context);

                if (KDConfiguration.Current.ReportGroupLevelOptimize)
                {
                    _groupTable = bdService.GetFormGroupLevelTableById(this.Context, _groupSummaryStandInfo.BaseDataGroupTableName, this.GetTmpStr(),
                        GetNeedGroupIdList(dataTempTable, singleFieldNew == null ? null : singleFieldNew.Field));
                }
                else
                {
                    _groupTable = bdService.GetFormGroupLevelTableNameV2(this.Context, _groupSummaryStandInfo.BaseDataGroupTableName, this.GetTmpStr());
                }

                // The field built from SummaryFieldInfos wins for level columns and captions;
                // otherwise the lookup field held in singleField is used.
                if (singleFieldNew != null)
                {
                    GetLevelColumns(singleFieldNew, fSingle);
                    return;
                }
                GetLevelColumns(singleField);
            }
        }

        /// <summary>
        /// 获取需要分类ID集合
        /// </summary>
        /// <param name="dataTempTable">临时表名称</param>
        /// <param name="groupField">分组字段对象</param>
        /// <returns></returns>
        private List<long> GetNeedGroupIdList(string dataTempTable, Field groupField)
        {
            //1、根据分组字段对象是否为空进行判断，如果为空则不进行查询
            //2、根据分组字段类型判断，如果不是基础资料类型，则不需要进行分组ID集合查询
            //3、根据分组字段对应的基础资料是否为空进行判断，如果为空则不进行分组ID集合查询
            if (groupField == null)
            {
                return null;
            }

            // A null result is returned whenever the field is not a lookup with a lookup object
            // and a primary key name.
            if (groupField == null || !(groupField is ILookUpField))
            {
                return null;
            }

            if (((ILookUpField)groupField).LookUpObject == null)
            {
                return null;
            }

            //根据基础资料ID获取基础资料PK字段名称
            string lookUpObjectPkFieldName = ((ILookUpField)groupField).LookUpObject.PkFieldName;

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lookUpObjectPkFieldName))
            {
                //如果不存在基础资料PK字段，则直接返回NULL
                return null;
            }

            // Reads the distinct group ids stored on the lookup records the data refers to; NULL,
            // empty, non-numeric and zero values are skipped.
            List<long> ids = new List<long>();
            //组装查询SQL语句
            //----因现有模型中，基础资料字段是能从明细查出来（如合同的丙方为空时，B.FID就会为0，会导致FID为0的条件也查进去。导致TMP表过大），所以采用关联主表方式查指定的FID
            string sql = string.Format(@"SELECT DISTINCT B.{0} FROM {1} A
                                            LEFT JOIN {2} B ON B.{3} = A.{4}", singleGroupField.FieldName, dataTempTable,
                ((ILookUpField)groupField).LookUpObject.TableName, lookUpObjectPkFieldName, groupField.Key);

            using (IDataReader reader = GetDBService().ExecuteReader(this.Context, sql))
            {
                while (reader.Read())
                {
                    object fieldObj = reader.GetValue(0);

                    long fieldValue;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldObj) && long.TryParse(fieldObj.ToString(), out fieldValue) && fieldValue != 0)
                    {
                        ids.Add(fieldValue);
                    }
                }
            }

            return ids;
        }

        private string GetFormatGroupString(string groupString)
        {
            // Example: 'FA,FB' becomes 'FA,FB,ROW_NUMBER()OVER(PARTITION BY FA ORDER BY FA ) AS
            // <level>,GROUPING(FB) AS <grouping>'; with a single group column the same column is
            // used in both places.
            string[] arrGroup = groupString.Split(',');
            groupString = string.Format("{0},ROW_NUMBER()OVER(PARTITION BY {1} ORDER BY {1} ) AS {2},GROUPING({3}) AS {4}",
                 groupString, arrGroup[0], ReportProperty.GroupSummaryInfoData.GroupLevelFieldName, arrGroup[arrGroup.Length - 1], ReportProperty.GroupSummaryInfoData.GroupingFieldName);
            return groupString;
        }

        private void GetGroupTableCloumns(IRptParams filter, string sGroupString, out string goupColumnsA, out string orderBy)
        {
            StringBuilder groupCloumsA = new StringBuilder();
            StringBuilder sbOrderBy = new StringBuilder();
            string[] sGroup = sGroupString.Split(',');
            // A copy of the sort rows loses every entry that names a group column; the entries
            // left over sort rows within the same level.
            var sortRow = ObjectUtils.DeepClone<List<SortRow>>(filter.FilterParameter.SortRows);
            for (int i = 0; i < sGroup.Length; i++)
            {
                groupCloumsA.AppendFormat("A.{0},", sGroup[i]);
                // Without sort rows each group column sorts ascending with NULLs last, e.g. 'CASE
                // WHEN FA IS NULL THEN 1 ELSE 0 END,FA,'.
                if (filter.FilterParameter.SortRows.Count == 0)
                {
                    sbOrderBy.AppendFormat("CASE WHEN {0} IS NULL THEN 1 ELSE 0 END,{0},", sGroup[i]);
                }
                else
                {
                    SortRow sr = null;
                    foreach (SortRow sortfield in filter.FilterParameter.SortRows)
                    {
                        if (StringUtils.EqualsIgnoreCase(sortfield.SortField.FieldName, sGroup[i]))
                        {
                            sr = sortfield;
                            sortRow.Remove(sortRow.FirstOrDefault(a => StringUtils.EqualsIgnoreCase(a.SortField.FieldName, sGroup[i])));
                            break;
                        }
                    }
                    // Descending order also keeps NULLs last: NULL maps to 0 and values to 1,
                    // sorted DESC.
                    if (sr != null && sr.SortType == Enu_SortType.DESC)
                    {
                        sbOrderBy.AppendFormat("CASE WHEN {0} IS NULL THEN 0 ELSE 1 END DESC,{0} DESC,", sGroup[i]);
                    }
                    else
                    {
                        sbOrderBy.AppendFormat("CASE WHEN {0} IS NULL THEN 1 ELSE 0 END,{0},", sGroup[i]);
                    }
                }
            }

            goupColumnsA = groupCloumsA.ToString().Substring(0, groupCloumsA.ToString().Length - 1);

            string noGroupColumnSortRows = string.Empty;
            foreach (SortRow sortRow2 in sortRow)
            {
                noGroupColumnSortRows += sortRow2.SortField.FieldName + " " + sortRow2.SortType + ",";
            }

            //添加明细表索引排序
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(noGroupColumnSortRows))
            {
                // The closing keys are the level, then the leftover sort rows, then <identity>2
                // from the union table.
                sbOrderBy.AppendFormat("{0},{1}2 ", ReportProperty.GroupSummaryInfoData.GroupLevelFieldName, ReportProperty.IdentityFieldName);
            }
            else
            {
                sbOrderBy.AppendFormat("{0},{1}{2}2 ", ReportProperty.GroupSummaryInfoData.GroupLevelFieldName, noGroupColumnSortRows, ReportProperty.IdentityFieldName);
            }
            orderBy = sbOrderBy.ToString();
        }

        private void CheckIsAllowGroupSummary(IRptParams filter, string sGroupString)
        {
            var tempGropbys = sGroupString.Split(',').Where(g => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(g)).ToList();
            var tPColumnsKeys = filter.FilterParameter.ColumnInfo.Select(p => p.Key.ToUpperInvariant()).ToList();
            StringBuilder sbFieldNameNeedInDsp = new StringBuilder();
            // Display names come from the key-name dictionary when UseDspColumnFieldKeyNameDic is
            // set, also trying the '$$' flex form of each key; otherwise they come from the
            // display field list.
            if (filter.FilterFieldInfo.UseDspColumnFieldKeyNameDic)
            {
                var dicKeyNames = filter.FilterFieldInfo.DspColumnFieldKeyNameDic;
                foreach (var item in tempGropbys)
                {
                    if (dicKeyNames.ContainsKey(item) && !tPColumnsKeys.Contains(item.ToUpperInvariant()))
                    {
                        sbFieldNameNeedInDsp.Append(dicKeyNames[item]);
                        sbFieldNameNeedInDsp.Append(",");
                    }
                    else
                    {
                        string tempFlexKey = "$$" + item;
                        if (dicKeyNames.ContainsKey(tempFlexKey) && !tPColumnsKeys.Contains("$$" + item.ToUpperInvariant()))
                        {
                            sbFieldNameNeedInDsp.Append(dicKeyNames[tempFlexKey]);
                            sbFieldNameNeedInDsp.Append(",");
                        }
                    }
                }
            }
            else
            {
                var tempFilterDspFields = filter.FilterFieldInfo.DspColumnFieldList.ToDictionary(o => o.Key.ToUpperInvariant());
                foreach (var item in tempGropbys)
                {
                    if (tempFilterDspFields.Keys.Contains(item.ToUpperInvariant())
                        && !tPColumnsKeys.Contains(item.ToUpperInvariant()))
                    {
                        sbFieldNameNeedInDsp.Append(tempFilterDspFields[item.ToUpperInvariant()].Name.ToString());
                        sbFieldNameNeedInDsp.Append(",");
                    }
                }
            }

            // All offending names are joined with commas into one message, and grouping stops with
            // a KDException.
            string needInDspFieldName = sbFieldNameNeedInDsp.ToString();
            if (!string.IsNullOrWhiteSpace(needInDspFieldName))
            {
                string msg = string.Format(ResManager.LoadKDString("请先在显示隐藏列中勾选'{0}'，才能将'{0}'用于分组汇总！", "002023000003193", SubSystemType.FORM), needInDspFieldName.Substring(0, needInDspFieldName.Length - 1));
                throw new KDException("??????", msg);
            }
        }

        /// <summary>获取有效列(排除没有汇总和没有分组的列)
        /// </summary>
        /// <param name="listNoSummaryAndGroupColumns"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private String GetSourceTableCloumns(HashSet<string> listNoSummaryAndGroupColumns, int type)
        {
            StringBuilder sb = new StringBuilder();

            // type 0 builds the detail select list (A.col), type 1 the rollup one (NULL col).
            string st = "A.";
            if (type == 1) st = " NULL ";

            // With no pass-through columns only the identity entry is returned.
            if (listNoSummaryAndGroupColumns.Count == 0) return this.AddIdentityFieldName(type, sb, st);

            Dictionary<string, string> strFilterDsp = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // For rollup rows, strFilterDsp maps each display column to the group column it
            // describes: first the reversed display-instead entries, then related display fields
            // not yet mapped.
            if (type == 1)
            {
                foreach (var key in this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns.Keys)  //GROUP字段
                {
                    strFilterDsp[this.ReportProperty.DspInsteadColumnsInfo.DynamicFilterDspInsteadColumns[key]] = key;
                }
                foreach (var key in this.ReportProperty.GroupSummaryInfoData.GroupFieldRelationDspFieldList.Keys)
                {
                    List<string> dspFieldList = this.ReportProperty.GroupSummaryInfoData.GroupFieldRelationDspFieldList[key];   //和分组字段对应的其它字段名称
                    foreach (var dspField in dspFieldList)
                    {
                        if (!strFilterDsp.ContainsKey(dspField))
                        {
                            strFilterDsp[dspField] = key.ToUpperInvariant();
                        }
                    }
                }
            }


            if (type == 0)
            {
                foreach (string s in listNoSummaryAndGroupColumns)
                {
                    sb.AppendFormat("{0},", st + s);
                }
            }
            else
            {
                Dictionary<string, string> tableRename = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                String strGroupString = "," + this.ReportProperty.GroupSummaryInfoData.DynamicFilterGroupbyString + ",";
                strGroupString = strGroupString.ToUpperInvariant();
                int conNum = 0;
                foreach (string s in listNoSummaryAndGroupColumns)
                {
                    var gKey = s;

                    // A display column whose group column is grouped takes its value from a
                    // distinct (group, display) join on the source table, one SDn alias per group
                    // column, e.g. SD0.FDEPTNAME via (select distinct FDEPTID,FDEPTNAME from
                    // <source>) SD0; a group value with several display values repeats its rollup
                    // row once per value.
                    if (strFilterDsp.ContainsKey(gKey) && strGroupString.Contains("," + strFilterDsp[gKey] + ","))
                    {
                        String sourceColumnName = strFilterDsp[gKey];
                        if (tableRename.ContainsKey(sourceColumnName))
                        {
                            sb.AppendFormat("{0}.{1},", tableRename[sourceColumnName], gKey);
                        }
                        else
                        {
                            String tableRenameKey = String.Format("SD{0}", conNum);
                            tableRename[sourceColumnName] = tableRenameKey;
                            sb.AppendFormat("{0}.{1},", tableRenameKey, gKey);

                            _sFromConnSourceTable.AppendFormat(" LEFT JOIN {0} {1} on {2}.{3}={1}.{3} ",
                                        string.Format("(select distinct {0},{1} from {2})", sourceColumnName, gKey, _sourceTableName), tableRenameKey, "A", sourceColumnName);
                        }
                    }
                    else
                    {
                        sb.AppendFormat("{0}{1},", st, gKey);
                    }
                    // The counter advances for every column, so SDn numbers need not be
                    // consecutive.
                    conNum = conNum + 1;
                }
                tableRename = null;
            }
            return this.AddIdentityFieldName(type, sb, st);
        }

        private string AddIdentityFieldName(int type, StringBuilder sb, string st)
        {
            // type 1 gives ' NULL <identity>2' and type 0 '<identity> AS <identity>2'; the
            // trailing comma of the whole list is removed here.
            if (type == 1)
            {
                sb.AppendFormat("{0}{1}2,", st, this.ReportProperty.IdentityFieldName);
            }
            else
            {
                sb.AppendFormat("{0} AS {0}2,", this.ReportProperty.IdentityFieldName);
            }

            return sb.ToString().Substring(0, sb.ToString().Length - 1);
        }
    }
}
