/*
 * Supplies the rows behind each note-print data source of one bill form and turns them into
 * formatted cell values. GetData routes by data source id: the stamp source builds watermark
 * images, attachment and workflow ids go to helper data sources, and every other id goes through
 * GetBillData. GetBillData builds selector items, queries head, entry or sub-entry rows, and lets
 * plugin events change the query and the results. It then rebuilds each row with base-data,
 * multi-language, flex and image values. FormatCellValue makes one ArrayList per row and writes
 * "***" where field permission fails. InitializeProvider must run first, because arrBillId drives
 * every query, permission lookup and ordering.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider.PrintField;
using Kingdee.BOS.NotePrinting.DataProvider.Query;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.Framework.DataSource;
using Kingdee.BOS.NotePrinting.Framework.Masking;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Workflow.ServiceHelper;
using ThoughtWorks.QRCode.Codec;
using DataSourceUtil = Kingdee.BOS.NotePrinting.Framework.DataSource.DataSourceUtil;
using ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 打印标签数据提供基类
    /// </summary>
    public class QureyDataProvider : BaseDataProvider
    {
        //负责标签从不同的数据源获取数据

        private const string FIELDKEY_PRECISION = "FPrecision";    //单位精度
        /// <summary>
        /// FPrecision, FPriceDigits and FAmountDigits name the precision properties read from the
        /// base data that a decimal field points to through its ControlFieldKey.
        /// RegisterSelectedItem builds paths such as ControlKey.FPriceDigits from them and picks
        /// quantity, amount or price digits by field type.
        /// </summary>
        private const string FIELDKEY_PRICEPRECISION = "FPriceDigits";  //单价精度
        private const string FIELDKEY_AMOUNTPRECISION = "FAmountDigits";   //金额精度

        /// <summary>
        /// The one-letter codes are the suffix of the property that receives the precision.
        /// RegisterSelectedItem names it ControlFieldKey + "_" + code, and FormateValue passes the
        /// same code to ParseDecimalData, which reads ControlFieldKey + "_" + code back. Both sides
        /// must pick the same letter for a field type. For a quantity field controlled by FUnitID,
        /// the property is FUnitID_U.
        /// </summary>
        private const string PRECISION = "U";                 //单位精度
        private const string PRICEPRECISION = "P";            //单价精度
        private const string AMOUNTPRECISION = "A";           //金额精度

        /// <summary>
        /// AddSelectedItem and RegisterSelectedItem fill these three lists while building selector
        /// items for one data source, and ReigisterFieldKey then registers a property for each key
        /// on the result type. GetBillData and AddSelectedItem clear them first, so keys left from
        /// an earlier data source are not registered on another one.
        /// </summary>
        private List<string> multiLangFieldkeys;  //保存多语言字段
        private List<string> registerFieldkeys;   //保存被注册的字段的key
        private List<Field> largeTextFields;      //保存大文本字段

        /// <summary>
        /// Comma-separated bill primary keys set by InitializeProvider. In economize-page mode
        /// GetData can replace it with the associated parameter value, and that value is kept for
        /// later calls. Many paths read only the first id, among them the permission lookups in
        /// FillBaseDataSubField and FormatCellValue and the watermark query.
        /// </summary>
        private string arrBillId;
        private string arrTemplateId;
        /// <summary>
        /// Raw sort text from InitializeProvider. InitEntitySortSql splits it into per-entity
        /// clauses, and GetSortSqlByEntity falls back to the whole text when it holds no "||"
        /// marker.
        /// </summary>
        private string _sortSqlString;
        
        /// <summary>
        /// May be null. The selection properties, InitEntrynfo and GetSubEntityData treat a null
        /// job as no row selection, and InitEntrynfo then reads the export selection instead.
        /// </summary>
        private PrintJob currentJob;

        /// <summary>
        /// 单据的FormMetadata
        /// </summary>
        private Form billForm;

        /// <summary>
        /// 业务对象ID = 所选实体ID
        /// </summary>
        private Dictionary<string, string[]> selectedEntityIds;

        /// <summary>
        /// 业务对象ID = 所选实体ID
        /// </summary>
        public Dictionary<string, string[]> SelectedEntityIds
        {
            get
            {
                // Built on the first read and reused afterwards, so later changes to the job are
                // not seen. An item counts only if it has a bill id and at least one selected
                // entity id, and when two items share a bill id the first one wins. Example: items
                // (B1,[e1,e2]) and (B1,[e3]) give { B1: [e1,e2] }.
                if (selectedEntityIds == null)
                {
                    selectedEntityIds = new Dictionary<string, string[]>();
                    if (this.currentJob != null)
                    {
                        foreach (PrintJobItem printJobItem in this.currentJob.PrintJobItems)
                        {
                            if (printJobItem.SelectedEtyIds != null && printJobItem.SelectedEtyIds.Count() > 0 && printJobItem.BillId != null)
                            {
                                if (!this.selectedEntityIds.Keys.Contains(printJobItem.BillId))
                                {
                                    this.selectedEntityIds.Add(printJobItem.BillId, printJobItem.SelectedEtyIds.ToArray());
                                }
                            }
                        }
                    }
                }
                return selectedEntityIds;
            }
        }

        /// <summary>
        /// 业务对象ID = 所选实体ID
        /// </summary>
        private Dictionary<string, HashSet<string>> selectedEntityIdSet;

        /// <summary>
        /// 业务对象ID = 所选实体ID
        /// </summary>
        internal Dictionary<string, HashSet<string>> SelectedEntityIdSet
        {
            get
            {
                // Same lazy build as SelectedEntityIds, but each bill gets a set, so repeated
                // entity ids in one item collapse and FilterEntityData looks them up by hash. Null
                // job items are also skipped here. Example: item (B1,[e1,e1,e2]) gives { B1:
                // {e1,e2} }.
                if (selectedEntityIdSet == null)
                {
                    // 业务对象ID = 所选实体ID
                    selectedEntityIdSet = new Dictionary<string, HashSet<string>>();
                    if (currentJob != null)
                    {
                        foreach (PrintJobItem printJobItem in currentJob.PrintJobItems)
                        {
                            if (printJobItem == null)
                            {
                                continue;
                            }
                            if (printJobItem.SelectedEtyIds == null || !printJobItem.SelectedEtyIds.Any())
                            {
                                continue;
                            }
                            if (printJobItem.BillId == null)
                            {
                                continue;
                            }
                            if (!this.selectedEntityIdSet.Keys.Contains(printJobItem.BillId))
                            {
                                var ids = new HashSet<string>(printJobItem.SelectedEtyIds);   //排除重复实体数据
                                selectedEntityIdSet.Add(printJobItem.BillId, ids);
                            }
                        }
                    }
                }
                return selectedEntityIdSet;
            }
        }

        /// <summary>
        /// { 辅助资料.ID, [辅助资料.FieldKey] }
        /// </summary>
        private Dictionary<string, List<string>> dicBDSelectorItems = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Two-level cache of the bill's entry rows, keyed first by entry name and then by entry
        /// primary key, filled by GetEntityDynamicObjectInDynamicObjectByEntryId. Each matching
        /// walk stores every row of the matched level, so later print rows of the same entry are
        /// answered without walking the bill tree again.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<object, DynamicObject>> entityPKDataObj = new ConcurrentDictionary<string, ConcurrentDictionary<object, DynamicObject>>();

        /// <summary>
        /// 已经加载过的弹性域字段
        /// </summary>
        private HashSet<string> flexFieldKeyLoadedList = null;

        /// <summary>
        /// 缓存组织权限(保存最后一次权限明细缓存的信息)
        /// </summary>
        private Dictionary<long, Dictionary<string, bool>> orgFieldKeyAllowDictionary = null;

        /// <summary>
        /// 取数SQL中的动态属性
        /// </summary>
        private Dictionary<string, List<string>> dictDynamicFieldList = new Dictionary<string, List<string>>();

        /// <summary>
        /// Gates the extra lookup-form permission check in FormatBaseDataSubFieldValue.
        /// </summary>
        private bool checkBsdFilePermission = true;

        /// <summary>
        /// Selected entry ids keyed case-insensitively by EntityKey_EntryPkFieldName. InitEntrynfo
        /// fills it and GetEntityFilterString turns it into an SQL filter. While it has any key,
        /// GetEntityData skips the in-memory FilterEntityData pass, because the query has already
        /// restricted the rows.
        /// </summary>
        Dictionary<string, HashSet<string>> _entityDic = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        Dictionary<string, HashSet<string>> _subEntityDic = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Decides per field whether a value must be masked and produces the masked value.
        /// FormatCellValue and GetBaseDataFieldValue apply it after the raw value has been
        /// formatted.
        /// </summary>
        private MkHelper _mkHelper = new MkHelper();

        //缓存主单据的权限和使用组织信息
        internal readonly DataCacheManager CacheManagner;
        //缓存单据是否使用组织过滤及组织字段
        private Tuple<bool, string> useOrgFilterAndOrgKey;

        /// <summary>
        /// 包含辅助属性的字段Map
        /// </summary>
        private Dictionary<RelatedFlexGroupField, PrintRelatedFlexGroupField> fieldMap = new Dictionary<RelatedFlexGroupField, PrintRelatedFlexGroupField>();
        /// <summary>
        /// 打印标签数据提供器
        /// </summary>
        /// <param name="view"></param>
        /// <param name="metadata"></param>
        /// <param name="job"></param>
        /// <param name="printActionType"></param>
        /// <param name="eventProxy"></param>
        public QureyDataProvider(IDynamicFormView view, FormMetadata metadata, PrintJob job, PrintActionType printActionType, DynamicFormViewPlugInProxy eventProxy)
        {
            View = view;
            Context = view.Context;
            this.FormMetadata = metadata;
            this.BusinessInfo = metadata.BusinessInfo;
            // billForm supplies PkFieldName and PkFieldType, which the filters, permission
            // lookups, reordering and multi-valued readers below use to find a row's bill id.
            this.billForm = metadata.BusinessInfo.GetForm();
            this.currentJob = job;
            this.EventProxy = eventProxy;

            // The per-data-source key lists start empty and are cleared again before each data
            // source is queried.
            multiLangFieldkeys = new List<string>();
            registerFieldkeys = new List<string>();
            largeTextFields = new List<Field>();

            PrintActionType = printActionType;
            //第一次调用GetAssistField方法，如果有辅助属性，把它加入这个缓存中，目的是取过一次之后就不要再去取了
            flexFieldKeyLoadedList = new HashSet<string>();
            //数据权限字段缓存
            orgFieldKeyAllowDictionary = new Dictionary<long, Dictionary<string, bool>>();
            // Image bytes keyed by the image id as text. The CacheImage helpers collect only ids
            // not yet present, and FormateValue and GetBaseDataFieldValue read from this map,
            // leaving the value empty on a miss.
            imageCacheDictionary = new ConcurrentDictionary<string, byte[]>();
            // One cache manager per provider, so metadata, base data and bill data loaded for one
            // data source are reused by the next one.
            CacheManagner = new DataCacheManager(view.Context);

            InitOption(view);

        }

        /// <summary>
        /// Must run before GetData. It stores the bill ids, template id and sort text, and parses
        /// the sort text once into per-entity clauses. GetData and GetBillData split arrBillId
        /// without a null check.
        /// </summary>
        public override void InitializeProvider(string billId, string templateId, string sortSqlString)
        {
            base.InitializeProvider(billId, templateId, sortSqlString);
            arrBillId = billId;
            arrTemplateId = templateId;
            _sortSqlString = sortSqlString;
            InitEntitySortSql();
        }

        /// <summary>
        /// Returns both the data before formatting and the formatted rows. The stamp source is
        /// formatted directly. For every other source the plugin event runs on the fetched rows,
        /// and formatting happens only when the plugin hands back both a type and a row list;
        /// otherwise AfterFormatDataArrayList stays null. A null data source gives an empty result.
        /// </summary>
        internal override AbstractPrintDataProvider.DataProviderResult GetData(R1PrintDataSource dataSource)
        {
            AbstractPrintDataProvider.DataProviderResult result = new AbstractPrintDataProvider.DataProviderResult();

            System.Collections.IList allDataList = null;
            if (null == dataSource)
                return result;

            DynamicObjectCollection dyCollection = null;
            // The stamp source is matched by exact id and never reaches the plugin event.
            if (dataSource.DataSourceId.Equals("StampDataSource"))
            {
                //水印
                dyCollection = GetStamp(dataSource);
                allDataList = FormatCellValue(dataSource, dyCollection);
            }
            else
            {
                // Routing is case-sensitive: "Attachment." must be a prefix, while "workflow." may
                // appear anywhere in the id. GetDataSourceLevel uses the same tests, so the two
                // must change together.
                AbstractDataSource dataSourceProvider = null;
                R1PrintDataParameter dataPreviewParm = dataSource.GetAssociateParameter();
                // In economize-page mode, a parameter tied to the head entity narrows arrBillId to
                // that parameter's value. The field keeps the narrowed id, so later data sources
                // of this provider use it too.
                if (IsEconomizePage && dataPreviewParm != null)
                {
                    if (dataPreviewParm.AssociatedSourceId != null && FormMetadata.BusinessInfo.GetEntity(dataPreviewParm.AssociatedSourceId) is HeadEntity)
                    {
                        arrBillId = dataPreviewParm.Value.ToString();
                    }
                }

                //针对不同的数据源构造取数方法
                if (dataSource.DataSourceId.StartsWith("Attachment."))
                {
                    dataSourceProvider = new AttachmentDataSource(dataSource, this);
                    dyCollection = dataSourceProvider.GetQueryData(arrBillId);
                }
                else if (dataSource.DataSourceId.Contains("workflow."))
                {
                    dataSourceProvider = new WorkFlowDataSource(dataSource, this);
                    dyCollection = dataSourceProvider.GetQueryData(arrBillId);
                }
                else
                {
                    dyCollection = GetBillData(dataPreviewParm, dataSource);
                }

                result.BeforeFormatData = dyCollection;

                //插件可以对数据进行处理
                PreparePrintDataEventArgs printDataArgs = PluginPreparePrintData(dataSource, arrBillId.Split(',').ToList(), dyCollection == null ? null : dyCollection.DynamicCollectionItemPropertyType, dyCollection);
                if (printDataArgs.DynamicObjectType != null && printDataArgs.DataObjects != null)
                {
                    dyCollection = new DynamicObjectCollection(printDataArgs.DynamicObjectType, null);
                    foreach (DynamicObject dataObj in printDataArgs.DataObjects)
                    {
                        dyCollection.Add(dataObj);
                    }

                    // Helper data sources format their own rows. Bill rows go through
                    // RebuildEntityData and then the provider's own FormatCellValue.
                    if (dataSourceProvider != null)
                    {
                        //取数方法是外接方法
                        allDataList = dataSourceProvider.FormatCellValue(dyCollection);
                    }
                    else
                    {
                        //需要内部取数,并对数据进行分组

                        //重构实体数据：如果实体数据被插件替换无法匹配实体属性
                        DynamicObjectCollection rebuildResult = RebuildEntityData(dyCollection, dataSource, true, true);

                        allDataList = FormatCellValue(dataSource, rebuildResult);
                    }
                }
            }
            result.AfterFormatData = dyCollection;
            result.AfterFormatDataArrayList = allDataList;
            return result;
        }

        /// <summary>
        /// Queries the rows of a bill data source. It resets the per-source key lists, builds
        /// selector items, fetches permissions for bills not yet cached, and then loads head,
        /// sub-entry or entry data.
        /// </summary>
        private DynamicObjectCollection GetBillData(R1PrintDataParameter parms, R1PrintDataSource dataSource)
        {
            DynamicObjectCollection allDataObjs = null;
            Entity sourceEntity = null;

            // An id that is not a key of the business info yields null, which GetData passes to
            // the plugin as an empty fetch.
            if (this.BusinessInfo.ContainsKey(dataSource.DataSourceId))
            {
                sourceEntity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
            }
            
            if (sourceEntity == null)
            {
                return allDataObjs;
            }
            
            // GetSelectedItems refills these caches for this data source, so they are cleared
            // first. flexFieldKeyLoadedList is emptied too, so flex data is loaded again for the
            // new rows.
            this.flexFieldKeyLoadedList.Clear();
            this.registerFieldkeys.Clear();
            this.multiLangFieldkeys.Clear();
            this.largeTextFields.Clear();
            this.dictDynamicFieldList.Clear();
            var selectedItems = this.GetSelectedItems(dataSource);

            if (this.billAllowFieldList == null)
                this.billAllowFieldList = new Dictionary<string, List<FieldAuthResult>>();

            // Field permissions are fetched only for bill ids not yet in billAllowFieldList, so
            // several data sources of one print share one permission call per bill. Example:
            // arrBillId "101,102" with 101 already cached requests only 102.
            string[] billIDs = this.arrBillId.Split(',');
            var tempL = new List<string>();
            foreach (string t in billIDs)
            {
                if (!this.billAllowFieldList.ContainsKey(t))
                    tempL.Add(t);
            }
            if (tempL.Count > 0)
            {
                Dictionary<string, List<FieldAuthResult>> tempD = this.GetAllowFieldList(tempL, this.billForm);
                foreach (string key in tempD.Keys)
                {
                    if (!this.billAllowFieldList.ContainsKey(key))
                        this.billAllowFieldList[key] = tempD[key];
                }
            }

            // Head entities, sub-entries and all other entities take separate query paths. Only
            // the plain entry path first collects the selected row ids through InitEntrynfo, which
            // GetEntityFilterString turns into a filter.
            if (sourceEntity is HeadEntity)
            {
                allDataObjs = this.GetHeadData(dataSource, this.arrBillId, selectedItems);
            }
            //子单据体
            else if (sourceEntity is SubEntryEntity)
            {
                allDataObjs = this.GetSubEntityData(parms, dataSource, (SubEntryEntity)sourceEntity, this.arrBillId, selectedItems);
            }
            else
            {
                //初始化行过滤
                this.InitEntrynfo(sourceEntity);

                allDataObjs = this.GetEntityData(dataSource, this.arrBillId, selectedItems);
            }
            // In economize-page mode, rows are put back into the order of arrBillId whatever order
            // the query returned.
            if (IsEconomizePage)
            {
                allDataObjs = ResortDynamicObjectCollection(allDataObjs);
            }
            return allDataObjs;
        }

        /// <summary>
        /// Reorders rows so bills appear in the order of their ids in arrBillId. Nothing changes
        /// unless arrBillId holds a comma, the collection has rows, and the rows carry the bill PK.
        /// OrderBy is stable, so rows of one bill keep their query order, unless a data source with
        /// a sequence field adds ThenBy on EntityKey_SeqFieldKey. Example: arrBillId "7,3" turns
        /// rows with PK 3,7,3 into 7,3,3. A PK missing from the list sorts as -1, ahead of all
        /// others.
        /// </summary>
        private DynamicObjectCollection ResortDynamicObjectCollection(DynamicObjectCollection tempCollection,R1PrintDataSource dataSource = null)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(arrBillId) && arrBillId.Contains(',')&&!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempCollection)&&tempCollection.DynamicCollectionItemPropertyType.Properties.Contains(billForm.PkFieldName))
            {
                var billIdIdxDic = new Dictionary<string, int>();
                var billIds = arrBillId.Split(',');
                for (int i = 0; i < billIds.Length; i++)
                {
                    // A repeated id keeps its first position, so "5,6,5" ranks 5 before 6.
                    if (!billIdIdxDic.ContainsKey(billIds[i]))
                        billIdIdxDic[billIds[i]] = i;
                }
                var tempJCollection=tempCollection.OrderBy(i => billIdIdxDic.ContainsKey(Convert.ToString(i[billForm.PkFieldName])) ? billIdIdxDic[Convert.ToString(i[billForm.PkFieldName])] : -1);
                if (dataSource != null)
                {
                    Entity sourceEntity = null;
                    if (this.BusinessInfo.ContainsKey(dataSource.DataSourceId))
                    {
                        sourceEntity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
                    }
                    if (sourceEntity != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sourceEntity.SeqFieldKey))
                    {
                        var seqKey = $"{sourceEntity.Key}_{sourceEntity.SeqFieldKey}";
                        tempJCollection = tempJCollection.ThenBy(x => ((x == null || !x.DynamicObjectType.Properties.ContainsKey(seqKey)) ? -1 : x[seqKey]));
                    }
                }
                var jCollection = tempJCollection.ToList();
                return new DynamicObjectCollection(tempCollection.DynamicCollectionItemPropertyType, null, jCollection);
            }
            else
            {
                return tempCollection;
            }
        }

        /// <summary>
        /// 此方法有点长，不再拆分
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        protected internal List<SelectorItemInfo> GetSelectedItems(R1PrintDataSource dataSource)
        {
            // Builds the query key list in a fixed order: the bill PK, then keys referenced by
            // dynamic field expressions, then the data source fields, then the entry PK names
            // needed by stat-once fields. AddSelectedItem turns these keys into selector items.
            // The ref call also fills dictDynamicFieldList, which FormatCellValue later uses to
            // check permission on dynamic columns.
            var dynamicFieldKeys = new List<string>();
            var BillDataProvider = new BillDataSource(dataSource, this);
            var dynamicFields = BillDataProvider.GetDynamicFieldRefFieldKey(ref dictDynamicFieldList);
            if (dynamicFields != null)
            {
                dynamicFieldKeys.AddRange(dynamicFields);
            }
            var selectedFields = dataSource.Fields as List<string>;
            var selectedItems = new List<SelectorItemInfo>() { new SelectorItemInfo(this.billForm.PkFieldName) };

            if (selectedFields != null)
            {
                dynamicFieldKeys.AddRange(selectedFields);
            }
            if (!ListUtils.IsEmpty(dataSource.StatOnceFields))
            {
                var entryPkNames = GetStatFieldEntryPkNames(dataSource, dynamicFieldKeys);
                if (!ListUtils.IsEmpty(entryPkNames))
                {
                    dynamicFieldKeys.AddRange(entryPkNames);
                }
            }
            AddSelectedItem(dataSource, dynamicFieldKeys, selectedItems);
            // The data source id is expected to name an entity here. Its note items, and for a
            // sub-entry also its parent's, are appended after the field items.
            var sourceEntity = FormMetadata.BusinessInfo.GetEntity(dataSource.DataSourceId);
            sourceEntity.AddNoteSelectedItem(selectedItems);
            if (sourceEntity is SubEntryEntity)
            {
                var parentEntity = (sourceEntity as SubEntryEntity).ParentEntity;
                parentEntity.AddNoteSelectedItem(selectedItems);
            }

            // The organization field is added when missing so that permission checks can read each
            // row's organization. Under org filtering, a row without it is read as organization 0,
            // and GetFieldPermission denies that.
            string orgKey = Kingdee.BOS.Core.Permission.Utils.GetOrgFieldKey(this.FormMetadata.BusinessInfo);
            if (!string.IsNullOrWhiteSpace(orgKey) && !selectedItems.Exists(p => StringUtils.EqualsIgnoreCase(p.Key, orgKey)))
            {
                selectedItems.Add(new SelectorItemInfo(orgKey));
            }
            return selectedItems;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: ab'c becomes
        /// ab''c. A null value is returned unchanged.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses every id as a long and prints it back, so only numeric ids pass. "12, 034"
        /// becomes "12,34", while a non-numeric id throws a FormatException.
        /// </summary>
        private static string ToInt64IdList(string ids)
        {
            return string.Join(",", ids.Split(',').Select(a => long.Parse(a).ToString()).ToArray());
        }

        /// <summary>
        /// Builds the bill PK condition for the sub-entry query. Merged or economize-page printing
        /// filters on all ids, otherwise on one. Example with an Int64 PK named FID: "4,9" gives
        /// FID in (4,9), and "4" gives FID = (4). A string PK gets quoted, escaped values, as in
        /// FID in ('a','b'). Any other PK type returns an empty string.
        /// </summary>
        private string BuildFilterString(string billID, bool isMergePage)
        {
            EnumPkFieldType pkType = this.billForm.PkFieldType;
            string filterString = string.Empty;
            switch (pkType)
            {
                case EnumPkFieldType.Int64Field:
                case EnumPkFieldType.Int64Field_NoDb:
                    if (isMergePage || IsEconomizePage)
                    {
                        filterString = string.Format("{0} in ({1})", this.billForm.PkFieldName, ToInt64IdList(billID));
                        
                    }
                    else
                    {
                        filterString = string.Format("{0} = ({1})", this.billForm.PkFieldName, long.Parse(billID).ToString());
                    }
                    break;
                case EnumPkFieldType.StringField:
                    if (isMergePage || IsEconomizePage)
                    {
                        string[] pkArr = billID.Split(new char[] { ',' });
                        string newPKs = string.Join(",", pkArr.Select(a => "'" + EscapeSqlString(a) + "'").ToArray());
                        filterString = string.Format("{0} in ({1})", this.billForm.PkFieldName, newPKs);
                    }
                    else
                    {
                        filterString = string.Format("{0} = ('{1}')", this.billForm.PkFieldName, EscapeSqlString(billID));
                    }
                    break;
                default:
                    break;
            }

            return filterString;
        }

        /// <summary>
        /// Narrows the ids only for head and sub-head data sources in merged printing, and only
        /// when the runtime config asks for the first head only; then "5,6,7" becomes "5". Entry
        /// data sources and missing metadata keep all ids.
        /// </summary>
        private string GetQueryBillId(R1PrintDataSource dataSource, string billId)
        {
            if (dataSource == null || dataSource.DataSourceId == null)
                return billId;
            if (BusinessInfo == null)
                return billId;

            Entity sourceEntity = BusinessInfo.GetEntity(dataSource.DataSourceId);
            if (sourceEntity is HeadEntity || sourceEntity is SubHeadEntity)
            {
                if (IsMergedPrint && RuntimeConfigArgUtil.IsMergePrintFirstHeadOnly(ConfigInstance))
                {
                    return billId.Split(',').FirstOrDefault();
                }
            }
            return billId;
        }

        /// <summary>
        /// 取得单据（主单据行、子单据体）体数据
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="billID"></param>
        /// <param name="selectedItems"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetHeadData(R1PrintDataSource dataSource, string billID, List<SelectorItemInfo> selectedItems)
        {
            // No filter is set for head rows. The bill ids go to PrintServiceHelper together with
            // the PK name and type.
            DynamicObjectCollection storeOrgDataList = null;
            QueryBuilderParemeter qbParemeter = new QueryBuilderParemeter();
            qbParemeter.FormId = this.billForm.Id;
            qbParemeter.SelectItems.AddRange(selectedItems);
            this.RuntimeSort = string.Empty;

            // A non-blank custom order from GetOrderByClause is set as the query's order clause.
            var customOrderByClause = this.GetOrderByClause(dataSource);
            if (!string.IsNullOrWhiteSpace(customOrderByClause))
            {
                qbParemeter.OrderByClauseWihtKey = customOrderByClause;
            }
            this.RuntimeSort = string.Empty;
            PrepareNotePrintQueryParamEventArgs printQueryArgs =
                new PrepareNotePrintQueryParamEventArgs(dataSource.DataSourceId, this.arrTemplateId, qbParemeter) { PrintJobId = this.currentJob == null ? null : currentJob.Id };
            // Plugins may change the query parameter or set it to null. Null skips the query, and
            // the method returns null.
            this.EventProxy.FirePrepareNotePrintQueryParam(printQueryArgs);
            if (printQueryArgs.QueryParameter != null)
            {
                string queryBillID = GetQueryBillId(dataSource, billID);
                DynamicObjectCollection columns = PrintServiceHelper.GetPrintDataByTemporaryTable(this.Context, printQueryArgs.QueryParameter, queryBillID,billForm.PkFieldName,billForm.PkFieldType);
                storeOrgDataList = RebuildEntityData(columns, dataSource);
                //FillMultLangValue
                this.FillData(storeOrgDataList);

                // Grouping needs at least two rows, plus both group-by and group fields.
                if (storeOrgDataList.Count() > 1 && dataSource.GroupBy.Count > 0 && dataSource.GroupFields.Count > 0)
                {
                    storeOrgDataList = GroupData(dataSource, storeOrgDataList);
                }
                // Merged prints without an explicit order are reordered by arrBillId.
                // Economize-page mode is excluded because GetBillData reorders those rows
                // afterwards.
                if (!IsEconomizePage && IsMergedPrint && ObjectUtils.IsNullOrEmptyOrWhiteSpace(printQueryArgs.QueryParameter.OrderByClauseWihtKey))
                {
                    storeOrgDataList = ResortDynamicObjectCollection(storeOrgDataList);
                }
            }
            return storeOrgDataList;
        }

        /// <summary>
        /// Queries the entry rows of the bills. The rows are restricted by the selected-row filter
        /// and ordered by the per-entity sort or a template order, then copied, filled and
        /// optionally grouped.
        /// </summary>
        private DynamicObjectCollection GetEntityData(R1PrintDataSource dataSource, string billID, List<SelectorItemInfo> selectedItems)
        {
            DynamicObjectCollection allDataObjs = null;

            string filterString = string.Empty;
            // Joining onto an empty string leaves only the entity filter, which already includes
            // the data source's own filter string.
            filterString = StringUtils.JoinFilterString(filterString, GetEntityFilterString(dataSource), "AND");

            QueryBuilderParemeter qbParemeter = new QueryBuilderParemeter();
            qbParemeter.FormId = this.billForm.Id;
            qbParemeter.SelectItems.AddRange(selectedItems);
            if (!string.IsNullOrWhiteSpace(filterString))
            {
                qbParemeter.FilterClauseWihtKey = filterString;
            }
            //排序规则，只针对分录有效
            if (!string.IsNullOrEmpty(this._sortSqlString))
            {
                // The entity sort applies only to entry data sources. The id is upper-cased
                // because InitEntitySortSql stores its keys upper-cased.
                this.RuntimeSort = qbParemeter.OrderByClauseWihtKey = GetSortSqlByEntity(dataSource.DataSourceId.ToUpperInvariant());
            }

            var customOrderByClause = this.GetOrderByClause(dataSource);
            if (!string.IsNullOrWhiteSpace(customOrderByClause))
            {
                qbParemeter.OrderByClauseWihtKey = customOrderByClause;
            }
            // RuntimeSort carries the entity sort only while GetOrderByClause runs above, and is
            // emptied before the plugin event fires.
            this.RuntimeSort = string.Empty;
            PrepareNotePrintQueryParamEventArgs printQueryArgs = new PrepareNotePrintQueryParamEventArgs(dataSource.DataSourceId, this.arrTemplateId, qbParemeter) { PrintJobId = this.currentJob == null ? null : currentJob.Id };
            // A plugin failure is rethrown as a plain Exception that keeps only the original
            // message.
            try
            {
                this.EventProxy.FirePrepareNotePrintQueryParam(printQueryArgs);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            if (printQueryArgs.QueryParameter != null)
            {
                string queryBillID = GetQueryBillId(dataSource, billID);
                DynamicObjectCollection columns = PrintServiceHelper.GetPrintDataByTemporaryTable(this.Context, printQueryArgs.QueryParameter,queryBillID, billForm.PkFieldName, billForm.PkFieldType);
                DynamicObjectCollection filteredDynamicObjectCollection = columns;
                // The in-memory filter runs only when the job selected rows but InitEntrynfo
                // recorded none for any entity. When _entityDic has entries, the SQL filter has
                // already limited the rows.
                if (SelectedEntityIdSet != null && SelectedEntityIdSet.Count > 0 && (_entityDic == null || _entityDic.Count == 0))
                {
                    //如果导出当前页（_entityDic为空）的情况下进行过滤
                    filteredDynamicObjectCollection = FilterEntityData(dataSource, columns);
                }
                DynamicObjectCollection rebuildResult = RebuildEntityData(filteredDynamicObjectCollection, dataSource);
                //FillMultLangValue
                this.FillData(rebuildResult);
                // Unlike the head path, a single row is enough to group here.
                if (dataSource.GroupBy.Count > 0 && dataSource.GroupFields.Count > 0)
                {
                    allDataObjs = GroupData(dataSource, rebuildResult);
                }
                else
                {
                    allDataObjs = rebuildResult;
                }
                // Passing the data source lets rows of one bill keep their sequence-field order
                // after the bill reorder.
                if (!IsEconomizePage && IsMergedPrint && ObjectUtils.IsNullOrEmptyOrWhiteSpace(printQueryArgs.QueryParameter.OrderByClauseWihtKey))
                {
                    allDataObjs = ResortDynamicObjectCollection(allDataObjs,dataSource);
                }
            }
            return allDataObjs;
        }

        /// <summary>
        /// Queries a sub-entry data source, either for all bills or for the single parent row given
        /// by the associated parameter.
        /// </summary>
        private DynamicObjectCollection GetSubEntityData(R1PrintDataParameter parms, R1PrintDataSource dataSource, SubEntryEntity subEntity, string billID, List<SelectorItemInfo> selectedItems)
        {
            DynamicObjectCollection allEntityDataObjs = null;
            // A sub-entry source with no fields returns null without querying.
            if (dataSource.Fields == null || dataSource.Fields.Count == 0)
                return allEntityDataObjs;

            //获取当前子单据体对应实体
            Entity targetEntity = FormMetadata.BusinessInfo.GetEntryEntity(dataSource.DataSourceId);
            SubEntryEntity srcSubEntity = targetEntity as SubEntryEntity;
            // The parent entry's PK column is addressed as ParentKey_EntryPkFieldName, the same
            // naming _entityDic uses.
            string pkfieldname = srcSubEntity.ParentEntity.Key + "_" + srcSubEntity.ParentEntity.EntryPkFieldName;

            //过滤条件
            string filterString = string.Empty;

            // Without a parameter value, the query covers the bills. With one, it covers a single
            // parent row, and the job selection then narrows it to the chosen sub-entry rows.
            // Example: entry FEntity with PK FEntryID, parent id 88, and sub-entry FSub with PK
            // FDetailID and chosen children 3 and 4 give FEntity_FEntryID = ('88') AND
            // FSub_FDetailID IN ('3','4').
            if (ObjectUtils.IsNullOrEmpty(parms.Value))
            {
                filterString = this.BuildFilterString(billID, this.IsMergedPrint);
            }
            else
            {
                filterString = string.Format("{0} = ('{1}')", pkfieldname, EscapeSqlString(parms.Value.ToString()));
                if (currentJob != null && currentJob.PrintJobItems != null)
                {
                    foreach (var item in currentJob.PrintJobItems)
                    {
                        if (item == null || item.RootNode == null || item.RootNode.SelectNode == null || item.RootNode.SelectNode.Count == 0)
                            continue;

                        // Only the first job item whose root selection holds this parent row is
                        // used, and both breaks end the search. When that node has no child rows
                        // of this sub-entry, no narrowing is added.
                        var billNode = item.RootNode.SelectNode.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(x.EntityKey, srcSubEntity.ParentEntity.Key) && x.PrimaryKeyValue == parms.Value.ToString());
                        if (billNode == null || billNode.SelectNode == null || billNode.SelectNode.Count == 0)
                            continue;
                        {
                            var pkValues = billNode.SelectNode.Where(x => StringUtils.EqualsIgnoreCase(x.EntityKey, srcSubEntity.Key)).Select(x => string.Format("'{0}'", EscapeSqlString(x.PrimaryKeyValue))).ToList();
                            if (pkValues.Count == 0)
                                break;
                            string subPkfieldname = srcSubEntity.Key + "_" + srcSubEntity.EntryPkFieldName;
                            filterString += string.Format(" AND {0} IN ({1})", subPkfieldname, string.Join(",", pkValues));
                            break;
                        }
                    }
                }
            }
            QueryBuilderParemeter qbParemeter = new QueryBuilderParemeter();
            qbParemeter.FormId = this.billForm.Id;
            qbParemeter.SelectItems.AddRange(selectedItems);
            qbParemeter.FilterClauseWihtKey = filterString;
            if (!string.IsNullOrWhiteSpace(dataSource.FilterString))
            {
                qbParemeter.FilterClauseWihtKey = StringUtils.JoinFilterString(qbParemeter.FilterClauseWihtKey, dataSource.FilterString, "AND");
            }
            var customOrderByClause = this.GetOrderByClause(dataSource);
            if (!string.IsNullOrWhiteSpace(customOrderByClause))
            {
                qbParemeter.OrderByClauseWihtKey = customOrderByClause;
            }
            PrepareNotePrintQueryParamEventArgs printQueryArgs = new PrepareNotePrintQueryParamEventArgs(dataSource.DataSourceId, this.arrTemplateId, qbParemeter);
            this.EventProxy.FirePrepareNotePrintQueryParam(printQueryArgs);
            if (printQueryArgs.QueryParameter != null)
            {
                // Sub-entry rows come straight from the query service, without the bill-id
                // parameter, grouping or reordering used for head and entry data.
                DynamicObjectCollection stroeOrgDataList = QueryServiceHelper.GetMemberwiseDynamicObject(this.Context, printQueryArgs.QueryParameter);
                allEntityDataObjs = RebuildEntityData(stroeOrgDataList, dataSource);
                //FillMultLangValue
                this.FillData(allEntityDataObjs);
            }
            return allEntityDataObjs;
        }

        /// <summary>
        ///  重构打印实体数据：由于插件可以替换实体数据，需要进行数据重构，防止实体属性无法对应数据属性
        /// </summary>
        /// <param name="orgDatas"></param>
        /// <param name="checkPermission"></param>
        /// <returns></returns>
        protected internal DynamicObjectCollection RebuildEntityData(DynamicObjectCollection orgDatas, R1PrintDataSource dataSource, bool checkPermission = true, bool afterPlugIn = false)
        {
            // Copies rows into a new collection and fills it. afterPlugIn selects which filling
            // steps run, and checkPermission controls masking during base-data sub-field filling.
            return GenerateEntityData(orgDatas, dataSource, checkPermission, afterPlugIn);
        }

        /// <summary>
        /// Rebuilds rows into a new collection that shares the source's item type. Extra properties
        /// are registered on that type first, so both collections gain them. Each row is then
        /// copied value by value and filled. Finally, base-data sub-field values are read from the
        /// source rows and written at the same property index.
        /// </summary>
        private DynamicObjectCollection GenerateEntityData(DynamicObjectCollection srcDataObjs, R1PrintDataSource dataSource, bool checkPermission, bool afterPlugIn)
        {
            BillDataSource billDataSource = new BillDataSource(dataSource, this);
            List<string> fillFieldList = new List<string>();
            if (!afterPlugIn)
            {
                fillFieldList = billDataSource.GetDynamicTargetFieldKey();
            }
            // Registration changes the shared item type, so it must happen before the copy;
            // otherwise the new properties would have no slot in the copied rows.
            ReigisterFieldKey(srcDataObjs, fillFieldList);
            
            //缓存表头动态属性副本，不作为最后数据
            DynamicObjectCollection fillCollect = new DynamicObjectCollection(srcDataObjs.DynamicCollectionItemPropertyType, null);
            for (int BillCount = 0; BillCount < srcDataObjs.Count; BillCount++)
            {
                DynamicObject tempDataObj = new DynamicObject(fillCollect.DynamicCollectionItemPropertyType);
                // Values are copied by position, which works because source and target rows share
                // one item type.
                for (int j = 0; j < srcDataObjs[BillCount].DynamicObjectType.Properties.Count; j++)
                {
                    tempDataObj[j] = srcDataObjs[BillCount][j];
                }
                fillCollect.Add(tempDataObj);
            }
            //执行插件前先填充数据
            if (!afterPlugIn)
            {
                // Before the plugin runs, flex and image caches are warmed and multi-language
                // values are filled. Dynamic fields are filled now unless they are deferred until
                // after the plugin.
                FillData(fillCollect);

                if (!IsFillDynamicFieldAfterPlugIn)
                {
                    billDataSource.FillDynamicField(fillCollect);
                }
            }
            else
            {
                //动态域的取数逻辑比较特殊，依附于数据源数据上，而不直接包含在数据源上，属于附加数据，在源数据从插件中返回后再填充
                if (IsFillDynamicFieldAfterPlugIn)
                {
                    //只有当有已有的有动态域时才进行需要取数操作
                    if (!ListUtils.IsEmpty(dataSource.DynamicFieldExpressions) || !ListUtils.IsEmpty(dataSource.GroupFieldExpressions))
                    {
                        //获取当前动态属性字段表达式中包含的字段KEY集合，用于填充数据
                        List<string> fieldKeyList = billDataSource.GetDynamicFieldRefFieldKey();
                        //格式化
                        FormatDynamicFieldExpression(fieldKeyList, dataSource);
                        // The result of the dynamic field fill replaces the collection only when
                        // one is returned.
                        PackageData<DynamicObjectCollection> sourceDataObjCol = new PackageData<DynamicObjectCollection>(fillCollect);
                        PackageData<DynamicObjectCollection> result = DataSourceUtil.FillDynamicField(this, dataSource, sourceDataObjCol);
                        if (result != null)
                        {
                            fillCollect = result.Data;
                        }
                    }
                }
            }

            // Sub-field values are read from the untouched source rows and written into the filled
            // copies at the same row index.
            FillBaseDataSubField(srcDataObjs, fillCollect, dataSource, checkPermission, afterPlugIn);
            return fillCollect;
        }

        

        private void FillBaseDataSubField(DynamicObjectCollection srcDataObjs, DynamicObjectCollection tgtDataObjs, R1PrintDataSource dataSource, bool checkPermission, bool afterPlugIn)
        {
            // Nothing happens when either side is empty. The type of the first source row stands
            // for all rows.
            if (null == srcDataObjs || srcDataObjs.Count <= 0 || null == tgtDataObjs || tgtDataObjs.Count <= 0)
                return;

            //源数据对象的业务对象类型就是辅助资料的业务对象类型
            DynamicObjectType srcDynamicObj = srcDataObjs[0].DynamicObjectType;

            //取消，已经改为更灵活的方式处理，这里保留，为了支持取辅助资料字段的基础资料字段时设置所选字段，从而可以转换为子查询的子属性形式
            List<string> selectFields = dataSource.Fields as List<string>;

            // Only the first bill id is used for the permission lookup, so every row is checked
            // against that bill's allowed fields.
            var BillIds = this.arrBillId;
            string billId = string.Empty;
            if (BillIds.IndexOf(",") > -1)
            {
                billId = BillIds.Substring(0, BillIds.IndexOf(","));
            }
            else
                billId = BillIds;

            //遍历源业务对象的所有属性
            for (int i = 0; i < srcDynamicObj.Properties.Count; i++)
            {
                //当前属性标识，该属性的值可以来源于基础资料标识、基础资料转换（含辅助属性）属性标识、辅助资料标识（注意：基础资料标识字段的使用组织字段是基础资料标识加上_Id，例如MATERIALID_Id）
                string bsdFieldKeyRaw = ((DynamicMetadata)srcDynamicObj.Properties[i]).Name;

                //只有属性名形如“BSDKEY_SUBKEY”，则认为表达地是BSDKEY的属性SUBKEY（与辅助资料属性不同）否则不认为是基础资料字段对应属性，实际上名字引用需要用列名而不能用属性名
                if (!bsdFieldKeyRaw.Contains("_") || bsdFieldKeyRaw.EndsWith("_Ref") || FormMetadata.BusinessInfo.ContainsKey(bsdFieldKeyRaw))
                    continue;

                // The split happens at the first underscore only. FMaterialId_FName gives
                // FMaterialId and FName, and FMaterialId_FGroup_FName gives FMaterialId and
                // FGroup_FName. Properties without an underscore, ending in _Ref, or that are
                // fields themselves were skipped above.
                Regex regex = new Regex("_");
                string[] splits = regex.Split(bsdFieldKeyRaw, 2);
                //必须用字段标识而不是属性名，因为可能属性本身就带“_”
                string bsdFieldKey = splits[0];
                string subfieldKey = splits[1];
                string subFieldKeyNew = splits[1];

                //重新搜索关联查询字段列表进行属性匹配
                if (selectFields != null)
                {
                    // A dotted data source field overrides the split. For
                    // FMaterialId.FGroup.FName, the property FMaterialId_FGroup_FName maps to base
                    // field FMaterialId, sub-key FGroup and new sub-key FGroup_FName.
                    foreach (var selectField in selectFields)
                    {
                        if (!selectField.Contains("."))
                        {
                            continue;
                        }
                        string tmp = selectField.Replace('.', '_');
                        if (bsdFieldKeyRaw.Equals(tmp, StringComparison.OrdinalIgnoreCase))
                        {
                            string[] fieldInfo = selectField.Split('.');
                            bsdFieldKey = fieldInfo[0];
                            subfieldKey = fieldInfo[1];
                            subFieldKeyNew = selectField.Substring(selectField.IndexOf('.') + 1).Replace('.', '_');
                            break;
                        }
                    }
                }


                // Only base data and flex group fields get sub-field values; any other property
                // keeps the value copied from the source.
                Field bsdField = FormMetadata.BusinessInfo.GetField(bsdFieldKey);

                //主单据中取辅助资料字段的基础资料属性
                if (null == bsdField || !(bsdField is BaseDataField || bsdField is RelatedFlexGroupField))
                {
                    continue;
                }

                bool isCachedFlexField = false;

                // Each row gets its own permission check. Flex and image caches are loaded once
                // per property, for the whole collection, on the first row that has permission.
                for (int j = 0; j < srcDataObjs.Count; j++)
                {
                    DynamicObject srcDataObj = srcDataObjs[j];
                    DynamicObject tgtDataObj = tgtDataObjs[j];
                    bool noPermission = false;
                    if (checkPermission)
                    {
                        List<FieldAuthResult> allowListResult = null;
                        this.billAllowFieldList.TryGetValue(billId, out allowListResult);
                        noPermission = !this.GetFieldPermission(allowListResult, srcDataObj, bsdField.Key);
                    }
                    if (!isCachedFlexField)
                    {
                        if (!noPermission)
                        {
                            CacheFlexField(srcDataObjs, bsdField, subfieldKey, subFieldKeyNew);
                            isCachedFlexField = true;
                        }
                    }
                    // Special field kinds return a handler that writes the value, and a null
                    // handler falls back to the generic base-data lookup. Index i is valid on the
                    // target because both rows share one type.
                    var handler = FormatSpecialFieldValue(srcDataObj, tgtDataObj, bsdField, subfieldKey, subFieldKeyNew, i, afterPlugIn,noPermission);
                    if (handler != null)
                    {
                        handler();
                    }
                    else
                        FormatBaseDataSubFieldValue(srcDataObj, tgtDataObj, bsdField, subfieldKey, i,checkPermission, noPermission);

                }
            }
        }

        /// <summary>
        /// Warms caches before per-row formatting. Flex groups go to the three-argument overload.
        /// For plain base data, the sub-key is resolved against the lookup form, so head-level
        /// image fields on the referenced records can be fetched in one batch. Nothing happens
        /// unless the rows carry the Key_Ref object.
        /// </summary>
        private void CacheFlexField(DynamicObjectCollection srcDataObjs, Field bsdField, string subfieldKey, string subFieldKeyNew)
        {
            if (bsdField is RelatedFlexGroupField)
            {
                CacheFlexField(srcDataObjs, bsdField.Key, subfieldKey);
                return;
            }
            BaseDataField flexField = bsdField as BaseDataField;
            if (flexField == null)
                return;
            string baseDataKey = flexField.Key + "_Ref";
            if (!srcDataObjs.DynamicCollectionItemPropertyType.Properties.Contains(baseDataKey))
                return;

            // GetSubFieldByNoteKey returns at least one element on every path, so index 0 always
            // exists. A sub-key that is not a field of the lookup form yields no load field and
            // ends here.
            var flexMeta = CacheManagner.LoadMetadata(flexField.LookUpObject.FormId);
            var flexField2Key = GetSubFieldByNoteKey(flexField, subfieldKey, flexMeta);

            var loadField = flexMeta.BusinessInfo.GetField(flexField2Key[0]);
            if (loadField == null)
                return;

            CacheImageInBaseData(srcDataObjs, baseDataKey, loadField);
        }

        /// <summary>
        /// Returns a deferred writer for field kinds whose value comes from bill data or text
        /// columns rather than the referenced record. These are multi base data, multi assistant,
        /// item class, flex group, and lot or base-data text with sub-key TEXT. Other kinds return
        /// null, so the caller uses FormatBaseDataSubFieldValue. After the plugin, a flex group
        /// gets a no-op that keeps the copied value. When permission is denied, a writer of "***"
        /// replaces the real one, but only for these kinds.
        /// </summary>
        private Action FormatSpecialFieldValue(DynamicObject srcDataObj, DynamicObject tgtDataObj, Field loadField, string subfieldKey, string subFieldKeyNew, int fillPropIdx, bool afterPlugIn, bool noPermission)
        {
            if (loadField is RelatedFlexGroupField && afterPlugIn)
                return () => { };
            //处理了类型字段之后，分录下可以放类型字段，可以正确取到基础资料的类型了
            var billId = srcDataObj[this.billForm.PkFieldName];
            Action handler = null;
            if (loadField is MulBaseDataField)
            {
                handler = () => tgtDataObj[fillPropIdx] = GetMultiBaseDataFieldValue(loadField, billId, srcDataObj, subfieldKey);
            }
            else if (loadField is MulAssistantField)
            {
                handler = () => tgtDataObj[fillPropIdx] = GetMultiAssFieldValue(loadField, billId, srcDataObj, subfieldKey);
            }
            else if (loadField is ItemClassField)
            {
                handler = () => tgtDataObj[fillPropIdx] = GetItemClassFieldValue(loadField, billId, srcDataObj, subfieldKey);
            }
            else if (loadField is RelatedFlexGroupField)
            {
                handler=() => tgtDataObj[fillPropIdx] = (object)GetFlexFieldValue(srcDataObj, loadField, subFieldKeyNew);                
            }
            else if (loadField is LotField && StringUtils.EqualsIgnoreCase(subfieldKey, "TEXT"))
            {
                handler=() => tgtDataObj[fillPropIdx] = GetLotFieldTextFieldValue(srcDataObj, loadField);
            }
            else if (loadField is BaseDataTextField && StringUtils.EqualsIgnoreCase(subfieldKey, "TEXT"))
            {
                handler=() => tgtDataObj[fillPropIdx] = GetBaseDataTextFieldValue(srcDataObj, loadField);
            }
            if (noPermission && handler != null)
                handler = () => tgtDataObj[fillPropIdx] = "***";
            return handler;
        }

        /// <summary>
        /// Generic sub-field path. It reads the referenced record from Key_Ref, resolves the
        /// sub-key against the lookup form, and writes the value only when it is not null;
        /// otherwise the copied raw value stays.
        /// </summary>
        private void FormatBaseDataSubFieldValue(DynamicObject srcDataObj, DynamicObject tgtDataObj, Field bsdField, string subfieldKey, int fillPropIdx,bool checkPermission,bool noPermission)
        {
            string baseDataKey = bsdField.Key + "_Ref";
            if (!srcDataObj.DynamicObjectType.Properties.Contains(baseDataKey))
                return;

            DynamicObject baseDataObj = srcDataObj[baseDataKey] as DynamicObject;

            BaseDataField flexField = bsdField as BaseDataField;
            if (flexField == null)
                return;
            var flexMeta = CacheManagner.LoadMetadata(flexField.LookUpObject.FormId);
            var flexField2Key = GetSubFieldByNoteKey(flexField, subfieldKey, flexMeta);
            var loadField = flexMeta.BusinessInfo.GetField(flexField2Key[0]);
            if (loadField == null || baseDataObj == null)
                return;
            // When the bill check passed, the lookup form's own field permission is checked too.
            // Its allow list is fetched once and stored in billAllowFieldList under the lookup
            // form id, next to the bill-id entries. The permission cache key becomes
            // BaseKey_SubKey.
            if (!noPermission && checkPermission && this.checkBsdFilePermission)
            {
                List<FieldAuthResult> allowListResult = null;
                string baseFormID = flexField.LookUpObject.FormId;
                if (!this.billAllowFieldList.ContainsKey(baseFormID))
                {
                    BusinessObject bo = new BusinessObject
                    {
                        Id = baseFormID,
                        IsDefaultAllowed = true
                    };
                    var allowArray = PermissionServiceHelper.GetAllowFieldList(this.Context, bo, FieldInv.DefaultAllow);
                    this.billAllowFieldList.Add(baseFormID, allowArray);
                }
                this.billAllowFieldList.TryGetValue(baseFormID, out allowListResult);
                noPermission = !this.GetFieldPermission(allowListResult, srcDataObj, subfieldKey, bsdField.Key);
            }
            object fillValue = GetBaseDataFieldValue(flexMeta, flexField, loadField, flexField2Key, baseDataObj, noPermission);
            if (fillValue != null)
            {
                tgtDataObj[fillPropIdx] = fillValue;
            }
        }

        /// <summary>
        /// BeforeFormat runs first so flex and image caches are loaded before any value is read.
        /// Each multi-language column is then replaced by the value taken from the bill's own data.
        /// </summary>
        internal void FillData(DynamicObjectCollection dataObjs)
        {
            BeforeFormat(dataObjs);
            foreach (var property in dataObjs.DynamicCollectionItemPropertyType.Properties)
            {
                var field = FormMetadata.BusinessInfo.GetField(property.Name);
                if (field == null)
                {
                    continue;
                }
                else if (field is MultiLangTextField)
                {
                    FillMultiLangValue(dataObjs, property, (MultiLangTextField)field);
                }
            }
        }

        /// <summary>
        /// Each row receives the list from GetMultiLangFieldValue: one locale value, or an empty
        /// list when none is found.
        /// </summary>
        internal void FillMultiLangValue(DynamicObjectCollection dataObjs, DynamicProperty property, MultiLangTextField multiLangTextField)
        {
            //根据每个字段推进去填充
            foreach (var dataObj in dataObjs)
            {
                dataObj[property] = GetMultiLangFieldValue(multiLangTextField, dataObj, FormMetadata);
            }
        }

        [Obsolete("废弃，改为SQL过滤条件过滤，而不是查到结果后再进行过滤")]
        private DynamicObjectCollection FilterEntityData(R1PrintDataSource dataSource, DynamicObjectCollection originalObjs)
        {
            // Keeps only rows whose entry PK was selected for their bill. The selection comes from
            // the job's SelectedEntityIdSet when that has entries, otherwise from
            // PrintExportSelectedEntryIds. A row is kept when its bill has no selection or when it
            // lacks the entry PK property. Example: { B1: {e1} } keeps B1/e1, drops B1/e2, and
            // keeps every row of B2.
            string idKey = BusinessInfo.GetForm().PkFieldName;
            Entity sourceEntity = BusinessInfo.GetEntity(dataSource.DataSourceId);
            string entryPkField = sourceEntity.EntryPkFieldName;
            DynamicObjectCollection filteredObjs = new DynamicObjectCollection(originalObjs.DynamicCollectionItemPropertyType, null);
            foreach (DynamicObject originalObj in originalObjs)
            {
                if (null == originalObj)
                {
                    continue;
                }

                HashSet<string> entityIdSet = null;

                //1.如果通过界面按钮出现打印、预览操作，则单据包中存储的被选中的实体ID，否则不进行过滤

                if (SelectedEntityIdSet.Any())
                {
                    if (originalObj.DynamicObjectType.Properties.ContainsKey(idKey))
                        SelectedEntityIdSet.TryGetValue(ObjectUtils.Object2String(originalObj[idKey]), out entityIdSet);
                }
                else if (!ListUtils.IsEmpty(PrintExportSelectedEntryIds))
                {
                    List<string> tempL = null;
                    if (originalObj.DynamicObjectType.Properties.ContainsKey(idKey))
                    {
                        PrintExportSelectedEntryIds.TryGetValue(ObjectUtils.Object2String(originalObj[idKey]), out tempL);
                        if (tempL != null)
                        {
                            entityIdSet = entityIdSet == null ? new HashSet<string>() : entityIdSet;
                            tempL.ForEach(p => entityIdSet.Add(p));
                        }
                    }
                }

                //2.过滤掉不符合条件的实体数据
                if (originalObj.DynamicObjectType.Properties.Contains(entryPkField))
                {
                    if (entityIdSet != null && !entityIdSet.Contains(ObjectUtils.Object2String(originalObj[entryPkField])))
                    {
                        continue;
                    }
                }

                filteredObjs.Add(originalObj);
            }

            return filteredObjs;
        }

        /// <summary>
        /// 注意：获取字段的值可能会插件影响值，例如Clone出现异常
        /// 1.是为了防止数据在插件中被处理成新的数据类型，导致报异常的问题
        /// 2.注册动态属性的时候，没有给是否可序列化赋值的地方（导致插件中对数据的处理，可能会在传回客户端报错）
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="selectedFields"></param>
        /// <param name="selectedItems"></param>
        private void AddSelectedItem(R1PrintDataSource dataSource, List<string> selectedFields, List<SelectorItemInfo> selectedItems)
        {

            #region generate selecteditems

            // These lists are cleared here too, so a call through GetSelectedItems starts clean.
            // dicBDSelectorItems collects, per base data field, the sub-keys its sub-query must
            // load.
            multiLangFieldkeys.Clear();
            registerFieldkeys.Clear();
            largeTextFields.Clear();
            //单据包含的辅助属性id字典
            dicBDSelectorItems.Clear();

            foreach (var selectedField in selectedFields)
            {
                string fieldKey = selectedField;
                //引用的辅助属性所属单据包含的辅助属性id字典
                if (fieldKey.Contains("."))
                {
                    // A dotted key names a sub-field of a base data or flex field.
                    // FMaterialId.FName is registered as property FMaterialId_FName, and FName is
                    // queued under FMaterialId. Multi-valued kinds are not queued, because their
                    // values are read from bill data when rows are rebuilt.
                    string bsdFieldKey = fieldKey.Split('.')[0];
                    string subfieldKey = fieldKey.Split('.')[1];

                    var bsdTarget = BusinessInfo.GetField(bsdFieldKey);
                    // Keys whose head field is unknown or has no column name are ignored.
                    if (bsdTarget == null || ObjectUtils.IsNullOrEmpty(bsdTarget.FieldName))
                    {
                        continue;
                    }

                    string registerFieldKey = fieldKey.Replace(".", "_");

                    //保存主单据上可能的辅助访问，因为下面可能查询基础资料上主单据数据时会动态使用这个字段
                    if (!registerFieldkeys.Contains(registerFieldKey))
                    {
                        this.registerFieldkeys.Add(registerFieldKey);
                    }

                    if (bsdTarget is BaseDataField)
                    {
                        BaseDataField baseDate = bsdTarget as BaseDataField;

                        if (!(baseDate is MulBaseDataField || baseDate is MulAssistantField || baseDate is ItemClassField))
                        {
                            List<string> lstSubKey = null;
                            dicBDSelectorItems.TryGetValue(bsdFieldKey, out lstSubKey);

                            //转为子查询的字段，特别注意：不论转为什么，都可以按照以下方式进行属性查询，如果非属性则返回当前字段，如辅助属性直接查询.
                            //例如选中的是DOCUMENTSTATUS等非基础资料属性，这个函数照样可以返回子查询需要的属性
                            subfieldKey = GetSubFieldByNoteKey(baseDate, subfieldKey)[0];



                            if (lstSubKey == null && bsdFieldKey != null)
                            {
                                lstSubKey = new List<string>() { subfieldKey };
                                dicBDSelectorItems.Add(bsdFieldKey, lstSubKey);
                            }
                            else
                            {
                                if (!lstSubKey.Contains(subfieldKey))
                                {
                                    lstSubKey.Add(subfieldKey);
                                }
                            }
                        }

                    }
                    else if (bsdTarget is RelatedFlexGroupField)
                    {
                        RelatedFlexGroupField relatedFlexGroupField = bsdTarget as RelatedFlexGroupField;
                        RegisterSelectedItem(relatedFlexGroupField, selectedItems);

                        // For a flex field, the base data it depends on is also queued, with no
                        // extra sub-keys, so that record is queried alongside it.
                        BaseDataField baseDate = (BaseDataField)FormMetadata.BusinessInfo.GetField(relatedFlexGroupField.RelatedBaseDataFlexGroupField);
                        if (null != baseDate && !dicBDSelectorItems.ContainsKey(baseDate.Key) && baseDate.Key != null)
                        {
                            dicBDSelectorItems.Add(baseDate.Key, new List<string>());
                        }
                    }
                }
                else if (fieldKey.EndsWith("_Tag"))
                {
                    // FNote_Tag becomes FNote: the four characters of _Tag are removed, and the
                    // large text field is registered so its tag property is added later.
                    fieldKey = fieldKey.Remove(fieldKey.LastIndexOf('_'), 4);
                    var targetField = this.FormMetadata.BusinessInfo.GetField(fieldKey);
                    if (targetField != null)
                    {
                        RegisterSelectedItem(targetField, selectedItems);
                    }
                }
                else
                {
                    // A plain base data key is queued with no sub-keys; name and number are added
                    // in the pass below. A decimal field's ControlFieldKey is queued so its
                    // precision source is queried too.
                    var targetField = this.BusinessInfo.GetField(fieldKey);
                    if (targetField is BaseDataField)
                    {
                        if (!(targetField is MulBaseDataField || targetField is MulAssistantField || targetField is ItemClassField))
                        {
                            dicBDSelectorItems.TryGetValue(fieldKey, out List<string> lstSubKey);
                            if (lstSubKey == null)
                            {
                                lstSubKey = new List<string>();
                                dicBDSelectorItems.Add(fieldKey, lstSubKey);
                            }
                        }
                    }
                    else if (targetField != null)
                    {
                        if (targetField is RelatedFlexGroupField)
                        {
                            var relatedFlexGroupField = targetField as RelatedFlexGroupField;
                            var relatedBaseData = (BaseDataField)FormMetadata.BusinessInfo.GetField(relatedFlexGroupField.RelatedBaseDataFlexGroupField);
                            if (null != relatedBaseData && !dicBDSelectorItems.ContainsKey(relatedBaseData.Key) && relatedBaseData.Key != null)
                            {
                                dicBDSelectorItems.Add(relatedBaseData.Key, new List<string>());
                            }
                        }
                        RegisterSelectedItem(targetField, selectedItems);
                        //检查SQLKEY有效性
                        if (targetField is DecimalField && !string.IsNullOrWhiteSpace(targetField.ControlFieldKey))
                        {
                            if (dicBDSelectorItems.ContainsKey(targetField.ControlFieldKey) == false && targetField.ControlFieldKey != null)
                            {
                                dicBDSelectorItems.Add(targetField.ControlFieldKey, new List<string>());
                            }
                        }
                    }
                }
            }

            // Second pass: one base data selector is built per queued key that is not already
            // selected. Its referenced type is built from the queued sub-keys plus the name and
            // number properties.
            foreach (string key in dicBDSelectorItems.Keys)
            {
                string fieldKey = key;
                dicBDSelectorItems.TryGetValue(fieldKey, out List<string> subKeyList);

                if (null == subKeyList)
                {
                    continue;
                }

                SelectorBDItemInfo bdInfo = new SelectorBDItemInfo(fieldKey);

                if (!selectedItems.Exists(p => StringUtils.EqualsIgnoreCase(p.PropertyName, bdInfo.PropertyName)))
                {
                    BaseDataField bdField = BusinessInfo.GetField(fieldKey) as BaseDataField;

                    //canusefield传入的属性必须包含NumberProperty或NameProperty
                    if (bdField.NameProperty != null && !subKeyList.Contains(bdField.NameProperty.Key))
                    {
                        subKeyList.Add(bdField.NameProperty.Key);
                    }
                    if (bdField.NumberProperty != null && !subKeyList.Contains(bdField.NumberProperty.Key))
                    {
                        subKeyList.Add(bdField.NumberProperty.Key);
                    }

                    var baseDataMeta = CacheManagner.LoadMetadata(bdField.LookUpObject.FormId);

                    // The TEXT pseudo sub-key is removed for lot and base-data text fields, since
                    // it is not a property of the lookup form. Its value is read later from the
                    // text column.
                    if (bdField is LotField)
                    {
                        if (subKeyList.Contains("TEXT"))
                            subKeyList.Remove("TEXT");

                        BusinessInfo baseDataInfo = baseDataMeta.BusinessInfo.GetSubBusinessInfo(subKeyList);
                        SelectorBDItemInfo lotbdInfo = new SelectorLotItemInfo(bdField.Key);
                        lotbdInfo.RefDynamicObjectType = baseDataInfo.GetDynamicObjectType();
                        selectedItems.Add(lotbdInfo);
                    }
                    else if (bdField is BaseDataTextField)
                    {
                        if (subKeyList.Contains("TEXT"))
                            subKeyList.Remove("TEXT");
                        BusinessInfo baseDataInfo = baseDataMeta.BusinessInfo.GetSubBusinessInfo(subKeyList);
                        var bdTextInfo = new SelectorBaseDataTextItemInfo(bdField.Key);
                        bdTextInfo.RefDynamicObjectType = baseDataInfo.GetDynamicObjectType();
                        selectedItems.Add(bdTextInfo);
                    }
                    //辅助资料比较特殊，它是单据体
                    else if (bdField is GroupField)
                    {
                        // Assistant data is held as an entry, so the sub business info's first
                        // entry takes the group field's table name before the type is built.
                        var baseDataInfo = baseDataMeta.BusinessInfo.GetSubBusinessInfo(subKeyList);
                        var group = BusinessInfo.GetField(fieldKey) as GroupField;
                        baseDataInfo.Entrys[0].TableName = group.TableName;
                        bdInfo.RefDynamicObjectType = baseDataInfo.GetDynamicObjectType(true);
                        selectedItems.Add(bdInfo);
                    }
                    else
                    {
                        BusinessInfo baseDataInfo = baseDataMeta.BusinessInfo.GetSubBusinessInfo(subKeyList);
                        bdInfo.RefDynamicObjectType = baseDataInfo.GetDynamicObjectType();
                        selectedItems.Add(bdInfo);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Maps a note sub-key to a field path on the lookup form. A key that is a field there is
        /// returned as is. Otherwise the key is split at the last underscore, and both parts are
        /// returned if the left part is a field. Example: FGroup_FName, with FGroup on the lookup
        /// form, gives [FGroup, FName]. In every other case, including missing metadata, the key
        /// comes back alone.
        /// </summary>
        private List<string> GetSubFieldByNoteKey(BaseDataField baseDataField, string noteKey, FormMetadata meta = null)
        {
            if (baseDataField == null || baseDataField.LookUpObject == null)
                return new List<string>() { noteKey };
            if (meta == null)
                meta = CacheManagner.LoadMetadata(baseDataField.LookUpObject.FormId);
            if (meta == null || meta.BusinessInfo.GetField(noteKey) != null)
                return new List<string>() { noteKey };
            var underIdx = noteKey.LastIndexOf('_');
            if (underIdx > -1)
            {
                var p1 = noteKey.Substring(0, underIdx);
                var p2 = noteKey.Substring(underIdx + 1);
                if (meta.BusinessInfo.GetField(p1) != null)
                {
                    return new List<string>() { p1, p2 };
                }
            }
            return new List<string>() { noteKey };
        }

        /// <summary>
        /// 记录选中的字段描述对象，以便作为查询item传递给下一步的取数据
        /// </summary>
        /// <param name="field">字段描述对象</param>
        /// <param name="selectedItems">selectedItems</param>
        private void RegisterSelectedItem(Kingdee.BOS.Core.Metadata.FieldElement.Field field, List<SelectorItemInfo> selectedItems)
        {
            // For a decimal field with a control key, a reference item reads the precision from
            // the controlling base data into ControlKey_Code, and the field itself is selected as
            // well. Example: quantity FQty controlled by FUnitID adds FUnitID.FPrecision as
            // FUnitID_U. Duplicates are matched by property name, ignoring case.
            if (field is DecimalField)
            {
                if (!string.IsNullOrWhiteSpace(field.ControlFieldKey))
                {
                    string propertyName = string.Empty;
                    string key = string.Empty;

                    if (field is QtyField)
                    {
                        propertyName = string.Format("{0}.{1}", field.ControlFieldKey, FIELDKEY_PRECISION);
                        key = string.Format("{0}_{1}", field.ControlFieldKey, PRECISION);
                    }
                    else if (field is AmountField)
                    {
                        propertyName = string.Format("{0}.{1}", field.ControlFieldKey, FIELDKEY_AMOUNTPRECISION);
                        key = string.Format("{0}_{1}", field.ControlFieldKey, AMOUNTPRECISION);
                    }
                    else //标准单价，计划跟踪号单价，订货单价，最低上限，
                    {
                        propertyName = string.Format("{0}.{1}", field.ControlFieldKey, FIELDKEY_PRICEPRECISION);
                        key = string.Format("{0}_{1}", field.ControlFieldKey, PRICEPRECISION);
                    }
                    var info = new SelectorRefItemInfo(propertyName) { PropertyName = key };
                    if (!selectedItems.Exists(p => StringUtils.EqualsIgnoreCase(p.PropertyName, info.PropertyName)))
                        selectedItems.Add(info);
                }
                //数量需要查精度的目标字段本身
                var info2 = new SelectorItemInfo(field.Key);
                if (!selectedItems.Exists(p => StringUtils.EqualsIgnoreCase(p.PropertyName, info2.PropertyName)))
                {
                    selectedItems.Add(info2);
                }
            }
            else if (field is RelatedFlexGroupField)
            {
                // A flex field selects only its own id column. The flex values are loaded through
                // the cache later.
                var info = new SelectorItemInfo(field.Key);
                if (!selectedItems.Exists(p => StringUtils.EqualsIgnoreCase(p.PropertyName, info.PropertyName)))
                {
                    selectedItems.Add(new SelectorItemInfo(field.Key));
                }
            }
            else if (field is BasePropertyField)
            {
                // A base property field selects its own key, without a duplicate check, unless its
                // source is multi-valued. Its source key is queued under the controlling base data
                // so the sub-query loads it. The early return for multi-valued sources skips that
                // queueing too.
                var pField = field as BasePropertyField;
                if (pField.SourceField != null)
                {
                    if (pField.SourceField is MulBaseDataField || pField.SourceField is MulAssistantField || pField.SourceField is ItemClassTypeField||pField.SourceField is ItemClassField)
                        return;
                    selectedItems.Add(new SelectorItemInfo(pField.Key));
                }
                if (pField.ControlField != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pField.ControlField.Key) && pField.SourceField != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pField.SourceField.Key))
                {
                    dicBDSelectorItems.TryGetValue(pField.ControlField.Key, out List<string> lstSubKey);
                    if (lstSubKey == null)
                    {
                        lstSubKey = new List<string>() { pField.SourceField.Key };
                        dicBDSelectorItems.Add(pField.ControlField.Key, lstSubKey);
                    }
                    else if (!lstSubKey.Contains(pField.SourceField.Key))
                    {
                        lstSubKey.Add(pField.SourceField.Key);
                    }
                }
            }
            else if (field is MultiLangTextField)
            {
                // Multi-language fields are not selected as columns. Only their keys are kept, so
                // ReigisterFieldKey adds the property and FillData fills it from bill data.
                if (!multiLangFieldkeys.Contains(field.Key))
                {
                    multiLangFieldkeys.Add(field.Key);
                }
            }
            else
            {
                // Large text fields are remembered so their Key_Tag property gets registered. The
                // field itself is then selected like any plain field.
                if (field is LargeTextField)
                {
                    if (!largeTextFields.Exists(p => StringUtils.EqualsIgnoreCase(p.Key, field.Key)))
                        largeTextFields.Add(field);
                }
                var info = new SelectorItemInfo(field.Key);
                if (!selectedItems.Exists(p => StringUtils.EqualsIgnoreCase(p.PropertyName, info.PropertyName)))
                {
                    selectedItems.Add(info);
                }
            }
        }

        /// <summary>
        /// Adds each missing property to the item type in place, typed object and aliased to its
        /// own key, so the rebuilt rows have a slot for every sub-field, multi-language and dynamic
        /// value. Large text gets Key_Tag, typed byte[] and aliased to the field's tag column.
        /// </summary>
        private void ReigisterFieldKey(Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection objs, List<string> dynamicKeys)
        {
            //不能使用别名，取出数据属性与列注册属性对不上号（反射没有为列名属性赋值）
            DynamicObjectType type = objs.DynamicCollectionItemPropertyType;
            foreach (var field in registerFieldkeys)
            {
                string key = field;
                if (!type.Properties.Contains(key))
                {
                    type.RegisterSimpleProperty(key, typeof(object), null, false, new SimplePropertyAttribute() { Alias = key });
                }
            }

            foreach (var field in multiLangFieldkeys)
            {
                //缓存的数据包中注册字段 用于数据填充 以为后期数据过滤做准备
                string key = field;
                if (!type.Properties.Contains(key))
                {
                    type.RegisterSimpleProperty(key, typeof(object), null, false, new SimplePropertyAttribute() { Alias = key });
                }
            }

            foreach (var field in largeTextFields)
            {
                LargeTextField textField = field as LargeTextField;
                string key = textField.Key + "_Tag";
                if (!type.Properties.Contains(key))
                {
                    type.RegisterSimpleProperty(key, typeof(byte[]), null, false, new SimplePropertyAttribute() { Alias = textField.TagFieldName });
                }
            }
            if (dynamicKeys != null)
            {
                foreach (string key in dynamicKeys)
                {
                    //缓存的数据包中注册字段 用于数据填充 以为后期数据过滤做准备
                    if (!type.Properties.Contains(key))
                    {
                        type.RegisterSimpleProperty(key, typeof(object), null, false, new SimplePropertyAttribute() { Alias = key });
                    }
                }
            }
        }

        /// <summary>
        /// Watermarks come from the first layout only. The first appearance is tried for the
        /// ImgStamp property whatever its key. The rest are tried only when the data source asked
        /// for their key. Null is returned when there are no watermark appearances or no fields.
        /// Otherwise one row is returned, or an empty collection when no image was written.
        /// </summary>
        private DynamicObjectCollection GetStamp(R1PrintDataSource dataSource)
        {
            var watermarkAfs = FormMetadata.LayoutInfos[0].Appearances.FindAll(p => p is WaterMarkAppearance);
            if (ListUtils.IsEmpty(watermarkAfs)) return null;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataSource.Fields)) return null;
            var formMeta = this.BusinessInfo.GetForm();

            var type = new DynamicObjectType("Stamp");
            var objects = new DynamicObjectCollection(type, null);

            var tempFields = dataSource.Fields as System.Collections.Generic.List<string>;
            if (ListUtils.IsEmpty(tempFields)) return null;
            // Duplicate field names are removed because each one becomes a registered property.
            tempFields = tempFields.Distinct().ToList();
            if (ListUtils.IsEmpty(tempFields)) return null;
            foreach (string field in tempFields)
            {
                type.RegisterSimpleProperty(field, typeof(byte[]));
            }
            var tempObj = new DynamicObject(type);
            bool addResult = false;
            var defaultAF = watermarkAfs.FirstOrDefault();
            this.SetStampValue(defaultAF, type, "ImgStamp", tempObj, ref addResult);
            watermarkAfs.Remove(defaultAF);
            if (ListUtils.IsEmpty(watermarkAfs))
            {
                if (addResult)
                {
                    objects.Add(tempObj);
                }
                return objects;
            }

            //注册系统默认水印
            foreach (var tempField in watermarkAfs)
            {
                // A later appearance keyed ImgStamp is skipped so it cannot overwrite the first
                // appearance's image.
                if (tempField == null || StringUtils.IsEmpty(tempField.Key) || StringUtils.EqualsIgnoreCase(tempField.Key, "ImgStamp"))
                    continue;
                if (tempFields.FindIndex(p => StringUtils.EqualsIgnoreCase(p, tempField.Key)) < 0)
                    continue;

                this.SetStampValue(tempField, type, tempField.Key, tempObj, ref addResult);
            }
            if (addResult)
            {
                objects.Add(tempObj);
            }
            return objects;
        }
        /// <summary>
        /// Loads the bill's current value of the watermark's control field and writes the image for
        /// the matching status into the given property. addResult is set when bytes were written.
        /// Only the first bill id is queried.
        /// </summary>
        private void SetStampValue(Appearance tempField, DynamicObjectType type, string simpleProperty, DynamicObject obj, ref bool addResult)
        {
            if (!(tempField is WaterMarkAppearance)) return;
            var waterMarkField = tempField as WaterMarkAppearance;

            Field controlStatusField = BusinessInfo.GetFieldList().Find(p => p.Key.Equals(waterMarkField.ControlKey, StringComparison.OrdinalIgnoreCase));
            if (controlStatusField == null) return;
            //获取状态值 => 获取对应的水印图片 => 添加到水印图片字段上
            List<SelectorItemInfo> selects = new List<SelectorItemInfo>();
            selects.Add(new SelectorItemInfo(BusinessInfo.GetForm().PkFieldName));
            selects.Add(new SelectorItemInfo(controlStatusField.Key));

            var billIdStr = arrBillId.Split(',')[0];
            // The id is quoted and escaped for string PKs and parsed as a long otherwise, so a
            // non-numeric id on an integer PK throws.
            billIdStr = this.billForm.PkFieldType == EnumPkFieldType.StringField
                ? "'" + EscapeSqlString(billIdStr) + "'"
                : long.Parse(billIdStr).ToString();
            OQLFilter filter = new OQLFilter();
            OQLFilterItem item = new OQLFilterHeadEntityItem()
            {
                FilterString = string.Format(" {0} = ({1})", this.billForm.PkFieldName, billIdStr)
            };
            filter.Add(item);
            var array = BusinessDataServiceHelper.Load(Context, this.billForm.Id, selects, filter);
            //标有密文的水印
            var colSetting = this.View == null ? null : View.LoadWaterMarkSetting();
            foreach (var o in array)
            {
                byte[] addByte = new byte[0];
                // The first watermark whose status value equals the loaded field value is used;
                // rows without a match write nothing.
                var statusWaterMark = waterMarkField.WaterMarks.Find(p => p.StatusValue.Equals(o[controlStatusField.PropertyName]));
                if (statusWaterMark == null)
                    continue;

                //获取水印的图片
                if (colSetting != null && colSetting.Any())
                {
                    // An image configured on the view for this image key and the user's locale
                    // comes first. Otherwise the file ImageKey_LCID.png is read; for example, key
                    // K and locale 1033 give K_1033.png.
                    var col = colSetting.FirstOrDefault(setting => StringUtils.EqualsIgnoreCase(statusWaterMark.ImageKey, ObjectUtils.GetString(setting["FImageKey"])) && setting["FLocaleId"].ToString().Equals(this.Context.UserLocale.LCID.ToString()));
                    if (col != null)
                    {
                        addByte = col["FImage"] as byte[];
                    }
                }

                if (addByte == null || addByte.Length == 0)
                {
                    //图片名称 = fimagekey + locale + 后缀
                    string fileName = statusWaterMark.ImageKey + "_" + this.Context.UserLocale.LCID + ".png";
                    addByte = GetStampByPhysicalPath(fileName);
                }
                if (addByte != null && addByte.Length > 0)
                {
                    // Bytes are written only when the target property was registered. For ImgStamp
                    // that happens only when the data source asked for it.
                    if (obj != null && obj.DynamicObjectType.Properties.ContainsKey(simpleProperty))
                    {
                        obj[simpleProperty] = addByte;
                        addResult = true;
                    }
                }
            }
        }

        /// <summary>
        /// Looks in the common image folder first, then in its WaterMarks subfolder. A missing
        /// file, or a read failure (which is logged), yields an empty array rather than null.
        /// </summary>
        private byte[] GetStampByPhysicalPath(string fileName)
        {
            byte[] addByte = new byte[0];
            string phyFilePath = PathUtils.GetPhysicalPath(@"images\biz\default\Common", fileName);
            if (!File.Exists(phyFilePath))
            {
                phyFilePath = PathUtils.GetPhysicalPath(@"images\biz\default\Common\WaterMarks", fileName);
            }
            if (File.Exists(phyFilePath))
            {
                try
                {
                    addByte = File.ReadAllBytes(phyFilePath);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "NotePrinting.QureyDataProvider.GetStampByPhysicalPath", string.Format("文件操作异常,physicalPath:{0}", phyFilePath), ex);
                }
            }
            return addByte;
        }

        /// <summary>
        /// Batch-loads the flex records referenced by the column, skipping null rows and ids of
        /// zero or below, unless the key is already in flexFieldKeyLoadedList. The base data
        /// records under BaseKey_Ref are batch-loaded too when field2Key is empty, equals the field
        /// key, or is DetailName, DetailCode or TypeAndName on a flex field keyed FDetailID or
        /// linked to BD_FLEXITEMDETAILV. GetFlexFieldValue then finds both in the cache.
        /// </summary>
        private void CacheFlexField(DynamicObjectCollection dyCollection, string fieldKey, string field2Key = "")
        {
            if (!FormMetadata.BusinessInfo.ContainsKey(fieldKey))
                return;
            var tempField = this.FormMetadata.BusinessInfo.GetField(fieldKey);
            if (!(tempField is RelatedFlexGroupField field)) return;
            if (field.RelateFlexBusinessInfo == null || field.RelateFlexBusinessInfo.GetForm() == null)
                return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.RelateFlexBusinessInfo.GetForm().Id))
                return;
            BaseDataField bsdField = (BaseDataField)this.FormMetadata.BusinessInfo.GetField(field.RelatedBaseDataFlexGroupField);
            if (bsdField == null)
                return;

            if (!flexFieldKeyLoadedList.Contains(fieldKey))
            {
                //缓存辅助属性的值
                if (dyCollection.DynamicCollectionItemPropertyType.Properties.ContainsKey(field.Key))
                {
                    List<object> ids = new List<object>();
                    foreach (DynamicObject obj in dyCollection)
                    {
                        if (null == obj)
                        {
                            continue;
                        }
                        object value = obj[field.Key];
                        if (ObjectUtils.Object2Int64(value, 0) <= 0)
                        {
                            continue;
                        }
                        ids.Add(value);
                    }
                    //增加使用组织属性
                    CacheManagner.LoadDataBatch(ids, field.RelateFlexBusinessInfo);
                }
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field2Key) || StringUtils.EqualsIgnoreCase(field2Key, fieldKey) || (field2Key.Equals("DetailName") || field2Key.Equals("DetailCode") || field2Key.Equals("TypeAndName")) &&
                (field.Key == "FDetailID" || field.RelatedBDFlexItemLinkField.Equals("BD_FLEXITEMDETAILV")))
            {
                //缓存辅助属性的引用值
                string baseDataKey = bsdField.Key + "_Ref";
                if (!dyCollection.DynamicCollectionItemPropertyType.Properties.ContainsKey(baseDataKey))
                    return;
                var bsdMeta = CacheManagner.LoadMetadata(bsdField.LookUpObject.FormId);
                List<object> flexIds = new List<object>();
                foreach (DynamicObject obj in dyCollection)
                {
                    if (null == obj)
                    {
                        continue;
                    }
                    DynamicObject bsdObj = obj[baseDataKey] as DynamicObject;
                    if (null == bsdObj || !bsdObj.DynamicObjectType.Properties.ContainsKey("Id"))
                    {
                        continue;
                    }
                    object value = bsdObj["Id"];
                    flexIds.Add(value);

                }
                CacheManagner.LoadDataBatch(flexIds, bsdMeta.BusinessInfo);
            }
        }

        /// <summary>
        /// Collects image ids of a head-level image or picture field on the referenced base data
        /// records. Only ids not yet in imageCacheDictionary are loaded, and the set removes
        /// repeats across rows.
        /// </summary>
        private void CacheImageInBaseData(DynamicObjectCollection dyCollection, string baseDataKey, Field field)
        {
            if (dyCollection == null || dyCollection.Count == 0 || field == null || !dyCollection.DynamicCollectionItemPropertyType.Properties.ContainsKey(baseDataKey))
                return;

            if (!(field.Entity is HeadEntity) || !(field is ImageFileServerField || field is PictureField))
                return;

            object fieldValue;
            HashSet<string> imageIds = new HashSet<string>();
            foreach (DynamicObject obj in dyCollection)
            {
                DynamicObject bsdObj = obj[baseDataKey] as DynamicObject;
                if (bsdObj == null)
                {
                    continue;
                }
                fieldValue = field.GetFieldValue(bsdObj);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
                {
                    continue;
                }
                string key = ObjectUtils.Object2String(fieldValue);
                if (imageCacheDictionary.ContainsKey(key))
                {
                    continue;
                }
                imageIds.Add(key);
            }
            CacheImage(imageIds);
        }

        /// <summary>
        /// Same as CacheImageInBaseData, but for image or picture columns of the bill rows
        /// themselves; any other property returns at once.
        /// </summary>
        private void CacheImage(DynamicObjectCollection dyCollection, string fieldKey)
        {
            if (!FormMetadata.BusinessInfo.ContainsKey(fieldKey))
                return;
            
            var field = FormMetadata.BusinessInfo.GetField(fieldKey);
            if (dyCollection == null || dyCollection.Count == 0 || field == null || !dyCollection.DynamicCollectionItemPropertyType.Properties.ContainsKey(field.Key))
                return;
            if (!(field is ImageFileServerField || field is PictureField))
                return;

            object fieldValue;
            HashSet<string> imageIds = new HashSet<string>();
            foreach (DynamicObject obj in dyCollection)
            {
                fieldValue = obj[field.Key];
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
                {
                    continue;
                }
                string key = ObjectUtils.Object2String(fieldValue);

                if (imageCacheDictionary.ContainsKey(key))
                {
                    continue;
                }
                imageIds.Add(key);
            }
            CacheImage(imageIds);
        }

        /// <summary>
        /// Runs both cache warmers for every property, so FormateValue and GetFlexFieldValue later
        /// find their images and flex records already loaded.
        /// </summary>
        protected internal void BeforeFormat(DynamicObjectCollection dyCollection, string field2Key = "")
        {
            foreach (var property in dyCollection.DynamicCollectionItemPropertyType.Properties)
            {
                if (property == null)
                {
                    continue;
                }
                CacheFlexField(dyCollection, property.Name, field2Key);
                CacheImage(dyCollection, property.Name);
            }
        }

        /// <summary>
        /// Turns each row into an ArrayList in the order of the row's properties. An underscored
        /// key that is not a field holds a sub-field already filled by the rebuild and passes
        /// through, except Key_Tag, which is read from the large text tag column. Fields are
        /// checked against the first bill's permissions, then formatted or replaced by "***". A
        /// column fed by dynamic expressions is masked when any field it references is denied.
        /// </summary>
        protected IList FormatCellValue(R1PrintDataSource dataSource, DynamicObjectCollection dyCollection, bool checkPermission = true)
        {
            IList allDataList = new ArrayList();
            //缓存使用组织，避免使用组织在弹性域中被后面的数据覆盖时还原有问题
            int propertyCount;
            string fieldKey = string.Empty;
            ArrayList tempRowData;
            string field2Key = string.Empty;
            object tempRowValue;

            foreach (DynamicObject tempDataObj in dyCollection)
            {
                propertyCount = tempDataObj.DynamicObjectType.Properties.Count;
                tempRowData = new ArrayList();
                for (int j = 0; j < propertyCount; j++)
                {
                    //字段不是基础资料属性或者引用的辅助属性包括
                    //A)魔法字段：非基础资料属性“Name”（辅助属性被引用），“Number”（辅助属性被引用）
                    //B）魔法字段：基础资料属性“CREATEORGID_Name”（基本信息中引用辅助属性上级）
                    fieldKey = ((DynamicMetadata)tempDataObj.DynamicObjectType.Properties[j]).Name;

                    tempRowValue = tempDataObj[j];

                    // A key containing an underscore that is itself a field goes to the field
                    // branch.
                    if (fieldKey.Contains("_") && !FormMetadata.BusinessInfo.ContainsKey(fieldKey))
                    {
                        if (fieldKey.EndsWith("_Tag"))
                        {
                            field2Key = fieldKey.Remove(fieldKey.LastIndexOf('_'), 4);
                            var textField = FormMetadata.BusinessInfo.GetField(field2Key);
                            if (textField != null)
                            {
                                tempRowValue = GetLargeTextFieldValue(textField, tempDataObj);
                            }
                        }
                    }
                    else
                    {
                        var tempField = FormMetadata.BusinessInfo.GetField(fieldKey);
                        if (tempField != null)
                        {
                            bool haveFieldAllow = true;
                            if (checkPermission)
                            {
                                List<FieldAuthResult> allowListResult = null;
                                this.billAllowFieldList.TryGetValue(this.arrBillId.Split(',').FirstOrDefault(), out allowListResult);
                                haveFieldAllow = this.GetFieldPermission(allowListResult, tempDataObj, tempField.Key);
                            }
                            if (haveFieldAllow)
                            {
                                // Base property fields are formatted from their source field on
                                // the lookup form; every other field goes through FormateValue
                                // with the bill's own metadata.
                                if (tempField is BasePropertyField && ((tempField as BasePropertyField).SourceField != null))
                                {
                                    tempRowValue = BasePropertyFieldFormateValue(tempField, tempDataObj[j], tempDataObj, dataSource);
                                }
                                else
                                {
                                    tempRowValue = FormateValue(tempField, tempDataObj[j], tempDataObj, FormMetadata, dataSource);
                                }

                                // Masking runs after formatting. A multi-language list is masked
                                // entry by entry, and only for the user's locale.
                                if (_mkHelper.IsNeedMk(tempField))
                                {
                                    if (tempRowValue is List<LocaleValue>)
                                    {
                                        var mklocales = tempRowValue as List<LocaleValue>;
                                        foreach (var locale in mklocales)
                                        {
                                            locale[this.Context.UserLocale.LCID] = ObjectUtils.GetString(_mkHelper.GetMkValue(this.Context, this.View, locale[this.Context.UserLocale.LCID], tempField.CvpMkTypeId));
                                        }
                                    }
                                    else
                                        tempRowValue = _mkHelper.GetMkValue(this.Context, this.View, tempRowValue, tempField.CvpMkTypeId);
                                }
                            }
                            else
                            {
                                tempRowValue = "***";
                            }
                        }
                        else if (this.dictDynamicFieldList != null && this.dictDynamicFieldList.ContainsKey(fieldKey) && !ListUtils.IsEmpty(this.dictDynamicFieldList[fieldKey]))
                        {
                            if (checkPermission)
                            {
                                bool haveFieldAllow = true;
                                // The loop stops at the first referenced field that is denied.
                                // Referenced keys that are not fields are ignored.
                                var dynamicFields = this.dictDynamicFieldList[fieldKey].Distinct();
                                Field dynamicField = null;
                                foreach (string dynamicFieldKey in dynamicFields)
                                {
                                    dynamicField = this.FormMetadata.BusinessInfo.GetField(dynamicFieldKey);
                                    if (dynamicField == null)
                                    {
                                        continue;
                                    }
                                    List<FieldAuthResult> allowListResult = null;
                                    this.billAllowFieldList.TryGetValue(this.arrBillId.Split(',').FirstOrDefault(), out allowListResult);
                                    haveFieldAllow = this.GetFieldPermission(allowListResult, tempDataObj, dynamicFieldKey);
                                    if (!haveFieldAllow)
                                    {
                                        break;
                                    }
                                }
                                if (!haveFieldAllow)
                                {
                                    tempRowValue = "***";
                                }
                            }
                        }
                    }

                    tempRowData.Add(tempRowValue);
                }
                allDataList.Add(tempRowData);
            }
            return allDataList;
        }

        /// <summary>
        /// Formats one value by field type. For a decimal with a control key, precision formatting
        /// is skipped for a group field with formula statistics or a quantity field that does not
        /// control precision. A zero becomes empty text when the field hides zeros. For print,
        /// quick print, preview and export, print times show the count after this print: stored 2
        /// gives 3, and empty gives 1. Other actions show the stored value.
        /// </summary>
        private object FormateValue(Field field, object value, DynamicObject dy, FormMetadata meta, R1PrintDataSource dataSource)
        {
            object formateValue = null;
            FieldAppearance fa = meta.GetLayoutInfo().GetFieldAppearance(field.Key);
            if (field is ImageField)
            {
                formateValue = value as byte[];
            }
            else if (field is DecimalField && !string.IsNullOrWhiteSpace(field.ControlFieldKey))
            {
                formateValue = value;
                bool result = true;
                if (dataSource.GroupFields.Contains(field.Key))
                {
                    if (GetStatType(dataSource.GroupFields, dataSource.GroupStatType, field.Key) == (int)StatType.Formula)
                        result = false;
                }
                else if (field is QtyField)
                {
                    result = (field as QtyField).IsControlPrecision;
                }

                if (result)
                {
                    if (value != null && Convert.ToDecimal(value) == 0 && !(field as DecimalField).IsZeroShow())
                    {
                        formateValue = string.Empty;
                    }
                    else
                    {
                        string formatString = string.Empty;
                        if (field is QtyField)
                        {
                            formatString = PRECISION;
                        }
                        else if (field is AmountField)
                        {
                            formatString = AMOUNTPRECISION;
                        }
                        else
                        {
                            formatString = PRICEPRECISION;
                        }
                        formateValue = this.ParseDecimalData(dy, (DecimalField)field, value, field.ControlFieldKey, formatString);
                    }
                }
            }
            else if (field is RelatedFlexGroupField)
            {
                formateValue = this.GetFlexFieldValue(dy, field);
            }
            else if (field is BillTypeField)
            {
                formateValue = GetBillTypeDisplayName(dy, field);
            }
            else if (field is DateField)
            {
                // The appearance is cast directly, so a date field must have a date appearance in
                // the layout.
                DateFieldAppearance dfa = (DateFieldAppearance)fa;
                formateValue = dfa.FormatListCellValue(value, this.Context);
            }
            else if (field is DateTimeField)
            {
                DateTimeFieldAppearance dtfa = fa as DateTimeFieldAppearance;
                formateValue = dtfa.FormatListCellValue(value, this.Context);
            }
            else if (field is MultiLangTextField)
            {
                formateValue = value;
            }
            else if (field is CheckBoxField)
            {
                // A null check box value stays null; true and false map to two different glyphs.
                if (value != null)
                {
                    if (Convert.ToBoolean(value))
                    {
                        formateValue = "☑";
                    }
                    else
                    {
                        formateValue = "□";
                    }
                }
            }
            else if (field is PrintTimesField)
            {
                if (dy.DynamicObjectType.Properties.ContainsKey(field.Key))
                {
                    object printTimesVale = dy[field.Key];
                    if (PrintActionType == PrintActionType.Print || PrintActionType == PrintActionType.QuickPrint || PrintActionType == PrintActionType.Preview || PrintActionType == PrintActionType.Export)
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printTimesVale))
                        {
                            formateValue = 1;
                        }
                        else
                        {
                            formateValue = int.Parse(printTimesVale.ToString()) + 1;
                        }
                    }
                    else
                    {
                        formateValue = printTimesVale;
                    }
                }
            }
            else if ((field is ImageFileServerField || field is PictureField) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                // Image values are looked up by id in imageCacheDictionary, and a miss leaves the
                // result null.
                string key = value.ToString();
                if (imageCacheDictionary.ContainsKey(key) && imageCacheDictionary[key] != null)
                {
                    formateValue = imageCacheDictionary[key];
                }
            }
            else
            {
                formateValue = FormatUtil.FormatValue(fa, value, View);
            }
            return formateValue;
        }

        /// <summary>
        /// Resolves a base property field to its source field on the lookup form and reuses the
        /// sub-field reader for that type. Multi-valued and item class readers need the bill PK in
        /// the row. The raw value is returned when any link is missing. Types without a special
        /// reader fall back to FormateValue with the lookup form's metadata.
        /// </summary>
        private object BasePropertyFieldFormateValue(Field field, object value, DynamicObject dy, R1PrintDataSource dataSource)
        {
            object formateValue = value;
            if (!(field is BasePropertyField))
                return formateValue;
            BasePropertyField pValueField = field as BasePropertyField;

            //返回基础资料属性字段中源属性的值
            if (pValueField.ControlField == null || !(pValueField.ControlField is BaseDataField) || pValueField.SourceField == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pValueField.SourceField.Key))
                return formateValue;
            string formId = ((pValueField.ControlField) as BaseDataField).LookUpObject.FormId;
            if (StringUtils.IsEmpty(formId))
                return formateValue;

            FormMetadata meta = CacheManagner.LoadMetadata(formId);
            if (meta == null)
                return formateValue;
            Field targetField = meta.BusinessInfo.GetField(pValueField.SourceField.Key);

            if (targetField == null)
                return formateValue;
            object pkId = null;
            if (dy.DynamicObjectType.Properties.ContainsKey(this.billForm.PkFieldName))
                pkId = dy[this.billForm.PkFieldName];
            if (targetField is MulBaseDataField && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkId))
            {
                formateValue = GetMultiBaseDataFieldValue(pValueField.ControlField, pkId, dy, pValueField.SourceField.Key);
            }
            else if (targetField is MulAssistantField && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkId))
            {
                formateValue = GetMultiAssFieldValue(pValueField.ControlField, pkId, dy, pValueField.SourceField.Key);
            }
            else if (targetField is ItemClassField && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkId))
            {
                //处理了类型字段之后，分录下可以放类型字段，可以正确取到基础资料的类型了
                formateValue = GetItemClassFieldValue(pValueField.ControlField, pkId, dy, pValueField.SourceField.Key);
            }
            else if (targetField is RelatedFlexGroupField)
            {
                formateValue = this.GetFlexFieldValue(dy, pValueField.ControlField, pValueField.SourceField.Key);
            }
            else if (targetField is LotField && StringUtils.EqualsIgnoreCase(pValueField.SourceField.Key, "TEXT"))
            {
                formateValue = GetLotFieldTextFieldValue(dy, pValueField.ControlField);
            }
            else if (targetField is BaseDataTextField && StringUtils.EqualsIgnoreCase(pValueField.SourceField.Key, "TEXT"))
            {
                formateValue = GetBaseDataTextFieldValue(dy, pValueField.ControlField);
            }
            else if (targetField is BaseDataField)
            {
                if (dy.DynamicObjectType.Properties.ContainsKey(pValueField.ControlField.Key + "_Ref"))
                {
                    DynamicObject baseDataObj = dy[pValueField.ControlField.Key + "_Ref"] as DynamicObject;//基础资料
                    if (baseDataObj != null)
                        formateValue = GetBaseDataFieldValue(meta, pValueField.ControlField as BaseDataField, targetField, new List<string>() { targetField.Key }, baseDataObj);
                }
            }
            else
            {
                //其它类型
                FieldAppearance fieldFa = meta.GetLayoutInfo().GetFieldAppearance(targetField.Key);
                formateValue = this.FormateValue(targetField, value, dy, meta, dataSource);
            }

            return formateValue;
        }

        /// <summary>
        /// Appends the file id, database id and current ticks as query parameters, choosing ? or
        /// &amp; by whether the URL already has a query part. The ticks make each URI distinct.
        /// </summary>
        private Uri OnCreateExtandUri(string url, string fileid)
        {
            if (url.IndexOf('?') < 0) url += "?";
            else url += "&";

            url += string.Format("fileid={0}&dbid={1}&t={2}", fileid, Context.DBId, DateTime.Now.Ticks);

            UriBuilder builder = new UriBuilder(url);

            return builder.Uri;

        }

        /// <summary>
        /// 取得基础资料字段值
        /// </summary>
        /// <param name="meta">基础资料元数据</param>
        /// <param name="baseDataField">基础资料字段</param>
        /// <param name="subKeyArgs">额外参数，如果针对基础资料字段是基础资料字段，则此属性是基础资料字段属性关键字（NameProperty.Key、NumberProperty.Key），如果针对辅助属性，则是辅助属性关键字</param>
        /// <param name="baseDataObj">基础资料对象</param>
        private object GetBaseDataFieldValue(FormMetadata meta, BaseDataField baseDataField, Field field, List<string> subKeyArgs, DynamicObject baseDataObj,bool isNoPermission=false)
        {
            // Reads one sub-field from a referenced base data record. A head-level field is read
            // from the record itself. An entry-level field is read from every entry row, and the
            // values are joined with commas. Multi-language values gathered in returnValueML take
            // precedence over returnValue. Denied permission turns the result into "***", or into
            // a one-entry locale list holding "***", and masking is applied last.
            object returnValue = null;
            List<LocaleValue> returnValueML = new List<LocaleValue>();

            //如果是基础资料属性,取源属性的值直接返回
            if (field is BasePropertyField)
            {
                returnValue = GetBasePropertyFieldValue(field, baseDataObj, meta, returnValueML, subKeyArgs);
            }
            else //其它情况
            {
                if (field.Entity is HeadEntity)
                {
                    if (baseDataObj.DynamicObjectType.Properties.Contains(field.PropertyName))
                    {
                        if (field is ImageFileServerField || field is PictureField)
                        {
                            var fieldValue = field.GetFieldValue(baseDataObj);
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
                            {
                                string key = fieldValue.ToString();
                                if (imageCacheDictionary.ContainsKey(key) && imageCacheDictionary[key] != null)
                                {
                                    returnValue = imageCacheDictionary[key];
                                }
                            }
                        }
                        //下拉枚举字段（基本资料中含有的下拉菜单等字段）
                        else if (field is ComboField)
                        {
                            FieldAppearance fa = meta.GetLayoutInfo().GetFieldAppearance(field.Key);
                            returnValue = fa.FormatListCellValue(baseDataObj[field.PropertyName], this.View, null);
                        }
                        //处理通过数据中心-图片管理，直接创建的图片
                        else if (field is ImageField)
                        {
                            returnValue = field.GetFieldValue(baseDataObj);
                            // An empty picture falls back to the record in its create
                            // organization, looked up by MsterId. This happens only when the form
                            // defines both use and create organization keys.
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(returnValue) && baseDataObj.GetDataEntityType().Properties.ContainsKey("MsterId"))
                            {
                                if (meta.BusinessInfo == null || meta.BusinessInfo.GetForm() == null || StringUtils.IsEmpty(meta.BusinessInfo.GetForm().UseOrgFieldKey) || StringUtils.IsEmpty(meta.BusinessInfo.GetForm().CreateOrgFieldKey))
                                    return returnValue;
                                //根据主数据ID查图片值
                                var tempValue = baseDataObj["MsterId"];
                                DynamicObject[] dyList = OrganizationServiceHelper.GetDataInCreateOrg(this.Context, meta.BusinessInfo, new string[] { tempValue.ToString() });

                                if (dyList != null && dyList.Any() && dyList[0].DynamicObjectType.Properties.ContainsKey(field.PropertyName))
                                {
                                    returnValue = dyList[0][field.PropertyName];
                                }
                            }
                        }
                        //处理弹性域
                        else if (field is RelatedFlexGroupField)
                        {
                            RelatedFlexGroupField rField = field as RelatedFlexGroupField;
                            PrintRelatedFlexGroupField pRField = PrintRelatedFlexGroupField.CreateField(this.Context, rField, baseDataField, this.View);
                            var baseData = field.GetFieldValue(baseDataObj) as DynamicObject;
                            if (baseData != null)
                            {
                                returnValue = pRField.GetValue(baseData, baseDataObj);
                            }
                        }
                        //其它字段，也用关键字获取值
                        else returnValue = this.GetFieldValueInDynamicObject(field, baseDataObj, false, returnValueML, subKeyArgs);
                    }
                }
                else
                {
                    // Entry fields are read from each row of the lookup form's entry. Flex values
                    // are joined with commas, while combo texts are appended without a separator.
                    string entryKey = meta.BusinessInfo.GetEntity(field.EntityKey).EntryName;
                    if (baseDataObj.DynamicObjectType.Properties.Contains(entryKey))
                    {
                        DynamicObjectCollection entryDynamicObjects = baseDataObj[entryKey] as DynamicObjectCollection;
                        //如果是弹性域字段
                        if (field is RelatedFlexGroupField)
                        {
                            var rField = field as RelatedFlexGroupField;
                            var value = string.Empty;
                            var pRField = PrintRelatedFlexGroupField.CreateField(this.Context, rField, baseDataField, this.View);
                            foreach (DynamicObject item in entryDynamicObjects)
                            {
                                DynamicObject baseData = item;
                                value += pRField.GetValue(baseData[field.PropertyName] as DynamicObject, baseDataObj) + ",";
                            }

                            if (!string.IsNullOrWhiteSpace(value))
                            {
                                returnValue = value.TrimEnd(new char[] { ',' });
                            }
                        }
                        else if (field is ComboField)
                        {
                            string value = string.Empty;

                            foreach (DynamicObject item in entryDynamicObjects)
                            {
                                DynamicObject baseData = item;
                                FieldAppearance fa = meta.GetLayoutInfo().GetFieldAppearance(field.Key);
                                value += fa.FormatListCellValue(baseData[field.PropertyName], this.View, null);
                            }

                            if (!string.IsNullOrWhiteSpace(value))
                            {
                                returnValue = value.TrimEnd(new char[] { ',' });
                            }
                        }

                        //其它字段，也用EntryPkFieldName获取值
                        else returnValue = this.GetFieldValueInDynamicObjectCollection(field, entryDynamicObjects, returnValueML, subKeyArgs);
                    }
                }
            }

            //多语言判断放外面可增加多语言字段替换
            if (returnValueML.Count > 0)
            {
                if (isNoPermission)
                {
                    returnValueML.Clear();
                    returnValueML.Add(new LocaleValue("***"));
                }

                if (_mkHelper.IsNeedMk(field))
                {
                    foreach (var locale in returnValueML)
                    {
                        locale[this.Context.UserLocale.LCID] = ObjectUtils.GetString(_mkHelper.GetMkValue(this.Context, View, locale[this.Context.UserLocale.LCID], field.CvpMkTypeId));
                    }
                }
                return returnValueML;
            }
            else if (isNoPermission)
                return "***";

            if (_mkHelper.IsNeedMk(field))
                returnValue = _mkHelper.GetMkValue(this.Context, View, returnValue, field.CvpMkTypeId);
            return returnValue;
        }

        /// <summary>
        /// Finds the bill data row that a print row belongs to. A head entity is the bill itself,
        /// and a sub-head is its first row. For entries, the chain from the top entry down to the
        /// target is stacked and walked level by level. Only the last two levels are matched
        /// against the print row's entry PKs; higher levels pass all rows down. Example: for
        /// sub-entry S under entry E, the E row with the print row's E PK is chosen, then its S row
        /// with the S PK is returned, and every row seen at both levels is cached.
        /// </summary>
        private DynamicObject GetEntityDynamicObjectInDynamicObjectByEntryId(DynamicObject billObj, Entity targetEntity, DynamicObject notePrintObj)
        {
            if (billObj == null)
                return null;
            if (targetEntity is HeadEntity)
                return billObj;
            if (targetEntity is SubHeadEntity)
            {
                if (billObj.DynamicObjectType.Properties.ContainsKey(targetEntity.EntryName))
                {
                    var entryObjs = billObj[targetEntity.EntryName] as DynamicObjectCollection;
                    if (entryObjs != null && entryObjs.Count > 0)
                        return entryObjs[0];
                }
                return null;
            }
            if (!notePrintObj.DynamicObjectType.Properties.ContainsKey(targetEntity.EntryPkFieldName))
                return null;
            var entryId = notePrintObj[targetEntity.EntryPkFieldName];
            if (entryId == null)
                return null;

            if (entityPKDataObj.ContainsKey(targetEntity.EntryName) && entityPKDataObj[targetEntity.EntryName].ContainsKey(entryId))
            {
                return entityPKDataObj[targetEntity.EntryName][entryId];
            }
            var entryEntityTemp = targetEntity as EntryEntity;
            var parentStack = new Stack<EntryEntity>();
            while ((entryEntityTemp as SubEntryEntity) != null)
            {
                parentStack.Push(entryEntityTemp);
                entryEntityTemp = (entryEntityTemp as SubEntryEntity).ParentEntity;
            }
            parentStack.Push(entryEntityTemp);
            List<DynamicObjectCollection> curLevelObjs = new List<DynamicObjectCollection>();
            // The bill is wrapped in a one-row collection so each level can be handled as a list
            // of collections.
            var tempCollect = new DynamicObjectCollection(billObj.DynamicObjectType);
            tempCollect.Add(billObj);
            curLevelObjs.Add(tempCollect);

            List<DynamicObjectCollection> tempLevelObjs = null;
            object pkValue = null, notePrintPriKeyVal = null;
            while (!ListUtils.IsEmpty(parentStack))
            {
                EntryEntity parentEntityTemp = parentStack.Pop();
                //取出当前实体数据
                tempLevelObjs = new List<DynamicObjectCollection>();
                foreach (var item in curLevelObjs)
                {
                    //查找下一级实体
                    if (!item.DynamicCollectionItemPropertyType.Properties.ContainsKey(parentEntityTemp.EntryName))
                        continue;
                    foreach (var curObj in item)
                    {
                        var subObjList = curObj[parentEntityTemp.EntryName] as DynamicObjectCollection;
                        if (subObjList == null || subObjList.Count == 0)
                            continue;
                        tempLevelObjs.Add(subObjList);
                    }
                }
                //已经查到了相应的实体数据
                if (parentStack.Count < 2 && notePrintObj.DynamicObjectType.Properties.ContainsKey(parentEntityTemp.EntryPkFieldName))
                {
                    notePrintPriKeyVal = notePrintObj[parentEntityTemp.EntryPkFieldName];
                    DynamicObject exceptObj = null;
                    if (!entityPKDataObj.ContainsKey(parentEntityTemp.EntryName))
                        entityPKDataObj[parentEntityTemp.EntryName] = new ConcurrentDictionary<object, DynamicObject>();

                    foreach (var levelObjCollect in tempLevelObjs)
                    {
                        //已经完成的判断
                        if (!levelObjCollect.DynamicCollectionItemPropertyType.Properties.ContainsKey("Id"))
                            continue;
                        foreach (var levelObj in levelObjCollect)
                        {
                            pkValue = levelObj["Id"];
                            if (pkValue == null)
                                continue;
                            entityPKDataObj[parentEntityTemp.EntryName][pkValue] = levelObj;
                            if (pkValue.Equals(notePrintPriKeyVal))
                                exceptObj = levelObj;
                        }
                    }
                    // When no row at a matching level has the print row's PK, there is no match.
                    if (exceptObj == null)
                        return null;
                    if (ListUtils.IsEmpty(parentStack))
                        return exceptObj;
                    curLevelObjs = new List<DynamicObjectCollection>();
                    var temp = new DynamicObjectCollection(exceptObj.DynamicObjectType);
                    temp.Add(exceptObj);
                    curLevelObjs.Add(temp);
                }
                else//未找到相关实体数据
                {
                    if (tempLevelObjs == null || tempLevelObjs.Count <= 0)
                        return null;
                    curLevelObjs = tempLevelObjs;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the sub business info once per provider, then loads the bill data through the
        /// cache manager, keyed by bill id.
        /// </summary>
        private DynamicObject GetCurBillSpecFieldData(object billId)
        {
            Func<BusinessInfo> loadFunc = () =>
            {
                if (curBillSubBusinessInfo == null)
                {
                    var subInfo = DataCacheManager.GetBillSubBusinessInfo(this.FormMetadata.BusinessInfo);
                    curBillSubBusinessInfo = new Tuple<bool, BusinessInfo>(true, subInfo);
                }
                return curBillSubBusinessInfo.Item2;
            };
            return CacheManagner.LoadBillSubBusinessData(billId, loadFunc);
        }

        /// <summary>
        /// Holds the lazily built sub business info that GetCurBillSpecFieldData hands to the cache
        /// manager.
        /// </summary>
        private Tuple<bool, BusinessInfo> curBillSubBusinessInfo = null;
        /// <summary>
        /// Item class values are read from the bill's own entity row, found through the print row's
        /// entry PKs, rather than from the query row.
        /// </summary>
        internal virtual object GetItemClassFieldValue(Field field, object billId, DynamicObject notePrintObj, string selectFieldKey)
        {
            var billSubData = GetCurBillSpecFieldData(billId);
            DynamicObject existDy = GetEntityDynamicObjectInDynamicObjectByEntryId(billSubData, field.Entity, notePrintObj);
            return GetItemClassFieldValue(field, existDy, selectFieldKey);
        }

        /// <summary>
        /// 取出物料类别的名称
        /// </summary>
        /// <returns></returns>
        protected internal object GetItemClassFieldValue(Field field, DynamicObject entityObj, string selectFieldKey)
        {
            //编码、名称、类型
            if (entityObj == null)
                return string.Empty;
            if (!entityObj.DynamicObjectType.Properties.ContainsKey(field.PropertyName))
                return string.Empty;
            //对应的基础资料所属的基础资料
            DynamicObject itemClassObj = entityObj[field.PropertyName] as DynamicObject;
            //对应的基础资料对象
            if (itemClassObj == null)
                return string.Empty;
            // The selected key picks the output. The name property key gives text, NameKey_MulLang
            // gives a one-item locale list, and the number property key gives the raw number. A
            // key that matches none of these gives null, and missing data gives an empty string.
            object name = null;
            var tempClassField = field as ItemClassField;
            if (tempClassField == null) return null;
            //获取物料类别的名称
            if (tempClassField.NameProperty != null)
            {
                if (StringUtils.EqualsIgnoreCase(selectFieldKey, tempClassField.NameProperty.Key))
                {
                    name = ((itemClassObj[tempClassField.NameProperty.PropertyName])).ToString();
                }
                else if (StringUtils.EqualsIgnoreCase(selectFieldKey, string.Format("{0}_MulLang", tempClassField.NameProperty.Key)))
                {
                    name = itemClassObj[tempClassField.NameProperty.PropertyName];
                    if (name is LocaleValue)
                    {
                        name = new List<LocaleValue> { (LocaleValue)name };
                    }
                }
            }
            //获取物料类别的编码
            if (tempClassField.NumberProperty != null && StringUtils.EqualsIgnoreCase(selectFieldKey, tempClassField.NumberProperty.Key))
            {
                name = itemClassObj[((ItemClassField)field).NumberProperty.PropertyName];
            }
            return name;
        }

        /// <summary>
        /// Multi base data values are read from the bill's own entity row, found through the print
        /// row's entry PKs, rather than from the query row.
        /// </summary>
        internal virtual object GetMultiBaseDataFieldValue(Field field, object billId, DynamicObject notePrintObj, string selectFieldKey)
        {
            var billSubData = GetCurBillSpecFieldData(billId);
            DynamicObject existDy = GetEntityDynamicObjectInDynamicObjectByEntryId(billSubData, field.Entity, notePrintObj);
            return GetMulBaseDataField(field, existDy, selectFieldKey);
        }

        /// <summary>
        /// Loads the whole bill through LoadBillData, not the sub business data used elsewhere.
        /// Only multi base data, item class and multi assistant fields are handled; other fields
        /// give null.
        /// </summary>
        internal virtual object GetMultiFieldBillData(Field field, object billId, DynamicObject notePrintObj)
        {
            if (field == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billId) || notePrintObj == null || FormMetadata == null)
                return null;
            DynamicObject existDy = null;
            if (field is MulBaseDataField || field is ItemClassField || field is MulAssistantField)
            {
                DynamicObject billData = CacheManagner.LoadBillData(billId, this.FormMetadata.BusinessInfo);
                existDy = GetEntityDynamicObjectInDynamicObjectByEntryId(billData, field.Entity, notePrintObj);

            }
            return existDy;
        }

        /// <summary>
        /// Joins the name or number of every referenced record with commas, for example A01,A02.
        /// The selected key decides which of the two is read, and empty values are left out.
        /// </summary>
        protected internal string GetMulBaseDataField(Field field, DynamicObject entityObj, string selectFieldKey)
        {
            if (entityObj == null)
                return string.Empty;
            MulBaseDataField mulBaseField = field as MulBaseDataField;
            DynamicObjectCollection mulBaseDataObj = null;
            // A failure while reading the multi-valued reference is logged and treated as no
            // values.
            try
            {
                mulBaseDataObj = mulBaseField.RefEntityDynamicProperty.GetValue(entityObj) as DynamicObjectCollection;
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "NotePrint", $"GetMulBaseDataField Error,FieldKey:{field.Key}", ex);
            }
            
            if (mulBaseDataObj == null)
                return string.Empty;
            string propertyName = string.Empty;
            //选中的是辅助属性的名称、编码其实是基础资料的名称、编码
            if (!ObjectUtils.IsNullOrEmpty(mulBaseField.NameProperty) && mulBaseField.NameProperty.Key.Equals(selectFieldKey, StringComparison.OrdinalIgnoreCase))
            {
                propertyName = mulBaseField.NameProperty.PropertyName;
            }
            if (!ObjectUtils.IsNullOrEmpty(mulBaseField.NumberProperty) && mulBaseField.NumberProperty.Key.Equals(selectFieldKey, StringComparison.OrdinalIgnoreCase))
            {
                propertyName = mulBaseField.NumberProperty.PropertyName;
            }

            //以下idList为保存主单据实体主键，还是提取一个对象属性值作为了char的值，再拼接在类加入，而不是直接集加入list
            //技术上讲，本控件属于非列表控件，数据容量相对小，所以性能上先不用考虑
            string result;
            List<string> idList = new List<string>();
            for (int i = 0; i < mulBaseDataObj.Count; i++)
            {
                DynamicObject objMulitAssisValue = mulBaseField.RefEntityDynamicProperty.GetValue(mulBaseDataObj[i]) as DynamicObject;
                if (objMulitAssisValue.DynamicObjectType.Properties.Contains(propertyName) && !ObjectUtils.IsNullOrEmpty(objMulitAssisValue[propertyName]))
                {
                    idList.Add(((object)objMulitAssisValue[propertyName]).ToString());
                }
            }
            result = string.Join(",", idList.ToArray());
            return result;
        }

        /// <summary>
        /// Multi assistant values are read from the bill's own entity row, found through the print
        /// row's entry PKs, rather than from the query row.
        /// </summary>
        internal virtual object GetMultiAssFieldValue(Field field, object billId, DynamicObject notePrintObj, string selectFieldKey)
        {
            var billSubData = GetCurBillSpecFieldData(billId);
            DynamicObject existDy = GetEntityDynamicObjectInDynamicObjectByEntryId(billSubData, field.Entity, notePrintObj);
            return GetMultiAssFieldValue(field, existDy, selectFieldKey);
        }

        /// <summary>
        /// Same scheme as GetMulBaseDataField, applied to multi assistant fields, but without the
        /// guarded read of the reference.
        /// </summary>
        internal object GetMultiAssFieldValue(Field field, DynamicObject entityObj, string selectFieldKey)
        {
            if (entityObj == null)
                return string.Empty;
            MulAssistantField mulAssField = field as MulAssistantField;
            DynamicObjectCollection mulAssistantValue = mulAssField.RefEntityDynamicProperty.GetValue(entityObj) as DynamicObjectCollection;
            if (mulAssistantValue == null)
                return string.Empty;
            //保存选中的属性名
            string propertyName = string.Empty;
            //选中的是辅助属性的名称、编码其实是基础资料的名称、编码
            if (!ObjectUtils.IsNullOrEmpty(mulAssField.NameProperty) && mulAssField.NameProperty.Key.Equals(selectFieldKey, StringComparison.OrdinalIgnoreCase))
            {
                propertyName = mulAssField.NameProperty.PropertyName;
            }
            if (!ObjectUtils.IsNullOrEmpty(mulAssField.NumberProperty) && mulAssField.NumberProperty.Key.Equals(selectFieldKey, StringComparison.OrdinalIgnoreCase))
            {
                propertyName = mulAssField.NumberProperty.PropertyName;
            }
            //以下idList为保存主单据实体主键，还是提取一个对象属性值作为了char的值，再拼接在类加入，而不是直接集加入list
            //技术上讲，本控件属于非列表控件，数据容量相对小，所以性能上先不用考虑
            string result;
            List<string> idList = new List<string>();
            for (int i = 0; i < mulAssistantValue.Count; i++)
            {
                DynamicObject objMulitAssisValue = mulAssField.RefEntityDynamicProperty.GetValue(mulAssistantValue[i]) as DynamicObject;
                if (objMulitAssisValue.DynamicObjectType.Properties.Contains(propertyName) && !ObjectUtils.IsNullOrEmpty(objMulitAssisValue[propertyName]))
                {
                    idList.Add(((object)objMulitAssisValue[propertyName]).ToString());
                }
            }
            result = string.Join(",", idList.ToArray());
            return result;
        }

        /// <summary>
        /// Reads the large text tag column of one entry row, found by its entry PK, and decodes it
        /// as UTF-8. Any failure gives an empty string.
        /// </summary>
        internal virtual string GetLargeTextFieldValue(Field field, DynamicObject notePrintObj)
        {
            var textField = field as Kingdee.BOS.Core.Metadata.FieldElement.LargeTextField;

            Entity sourceEntity = FormMetadata.BusinessInfo.GetEntity(field.EntityKey);
            string sql = string.Format("select {0} from {1} where {2} = {3} ", textField.TagFieldName, sourceEntity.TableName, sourceEntity.EntryPkFieldName, notePrintObj[sourceEntity.EntryPkFieldName]);

            string tagValue = string.Empty;
            try
            {
                using (IDataReader dataReader = DBServiceHelper.ExecuteReader(Context, sql))
                {
                    if (dataReader.Read())
                    {
                        tagValue = Encoding.UTF8.GetString(dataReader[textField.TagFieldName] as byte[]);
                    }
                    dataReader.Close();
                }
            }
            catch
            {

            }

            return tagValue;
        }

        /// <summary>
        /// Returns an empty list when no multi-language keys were registered for the current data
        /// source. Otherwise the value is taken from the bill data row matched through the print
        /// row's PKs.
        /// </summary>
        internal virtual object GetMultiLangFieldValue(Field field, DynamicObject notePrintObj, Kingdee.BOS.Core.Metadata.FormMetadata meta)
        {
            List<LocaleValue> multiLangValue = new List<LocaleValue>();
            if (multiLangFieldkeys.Count == 0)
            {
                return multiLangValue;
            }

            object billId = notePrintObj[this.billForm.PkFieldName];
            Entity sourceEntity = meta.BusinessInfo.GetEntity(field.EntityKey);
            DynamicObject billSubData = this.GetCurBillSpecFieldData(billId);
            DynamicObject existDy = GetEntityDynamicObjectInDynamicObjectByEntryId(billSubData, sourceEntity, notePrintObj);
            return GetMultiLangFieldValue(field, existDy);
        }

        /// <summary>
        /// 取出多语言的值
        /// </summary>
        protected internal object GetMultiLangFieldValue(Field field, DynamicObject targetEntityObj)
        {
            List<LocaleValue> multiLangValue = new List<LocaleValue>();
            // The list holds the row's locale value, or stays empty when the entity row or the
            // property is missing.
            if (targetEntityObj == null || !targetEntityObj.DynamicObjectType.Properties.ContainsKey(field.PropertyName))
                return multiLangValue;
            multiLangValue.Add(targetEntityObj[field.PropertyName] as LocaleValue);
            return multiLangValue;
        }

        /// <summary>
        /// 重载获取辅助资料方法
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private object GetFlexFieldValue(DynamicObject obj, Field field, string field2Key = "")
        {
            // Print-side flex wrappers are created once per flex field and kept in fieldMap,
            // including a null result. An empty or non-positive id gives empty text. The flex
            // record, and through BaseKey_Ref the related base data record, are read from the
            // cache manager before the wrapper composes the text for field2Key.
            string result = string.Empty;
            var rField = field as RelatedFlexGroupField;
            if (rField == null) return result;
            PrintRelatedFlexGroupField pRField = null;
            if (!fieldMap.ContainsKey(rField))
            {
                fieldMap[rField] = PrintRelatedFlexGroupField.CreateField(this.Context, rField, View, FormMetadata);
            }
            pRField = fieldMap[rField];
            if (pRField == null)
                return string.Empty;
            object flexFieldID = obj[rField.Key];
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexFieldID) || ObjectUtils.Object2Int64(flexFieldID, 0) <= 0)
                return string.Empty;

            DynamicObject flexObj = CacheManagner.LoadData(flexFieldID, rField.RelateFlexBusinessInfo);
            if (flexObj == null)
                return result;

            //取弹性域中的基础资料
            string bsdFieldKeyRef = pRField.BaseDataField.Key + "_Ref";
            DynamicObject bsdObj = (obj[bsdFieldKeyRef] == null) ? null : obj[bsdFieldKeyRef] as DynamicObject;
            DynamicObject bsdBillObj = null;
            if (bsdObj != null)
            {
                DynamicObject tem = CacheManagner.LoadData(bsdObj["Id"], pRField.BaseDataField.LookUpObject.FormId);
                if (tem != null)
                {
                    bsdBillObj = tem;
                }
            }

            return pRField.GetValue(flexObj, bsdBillObj, field2Key);
        }

        /// <summary>
        /// Finds the bill type entry whose id equals the row's value and returns its name, or empty
        /// text when the name is blank.
        /// </summary>
        private string GetBillTypeDisplayName(DynamicObject obj, Field field)
        {
            var tempField = field as BillTypeField;
            var billTypePkId = obj[tempField.Key];
            var curBill = tempField.BillTypeInfo.Find(o => ((object)o["id"]).Equals(billTypePkId));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(curBill["Name"]))
                return string.Empty;
            return ((object)curBill["Name"]).ToString();
        }

        /// <summary>
        /// Formats the value with "f" plus the digits read from ControlKey_Code, but only when the
        /// row has a non-zero ControlKey_Id. Example: value 3.14159 with 2 digits gives 3.14. The
        /// value is parsed from its text by decimal.Parse. When DisplayByReallyPrecision is set,
        /// the text then passes through GetNoZeroString.
        /// </summary>
        private string ParseDecimalData(DynamicObject obj, DecimalField field, object value, string controlFieldKey, string prefix)
        {
            string formateValue = value.ToString();
            if (obj.DynamicObjectType.Properties.Contains(controlFieldKey + "_Id") &&
                obj.DynamicObjectType.Properties.Contains(controlFieldKey + "_" + prefix))
            {
                string controlId = ObjectUtils.Object2String(obj[controlFieldKey + "_Id"]);
                if (controlId.Length > 0 && controlId != "0")
                {
                    object prefixValue = obj[controlFieldKey + "_" + prefix];
                    if (prefixValue != null)
                    {
                        string controlValueFormateString = "f" + prefixValue;
                        //decimal.Parse(formateValue)去除参数正确性验证,加上此验证，导致小数字段固定显示精度（当精度大于28，会取数不正确，故传入字符串进行转换decimal）
                        formateValue = decimal.Parse(value.ToString()).ToString(controlValueFormateString);
                    }
                }
            }

            if (field.DisplayByReallyPrecision)
            {
                formateValue = FieldFormatterUtil.GetNoZeroString(formateValue);
            }
            return formateValue;
        }

        /// <summary>
        /// Per-entity order clauses keyed by upper-cased entity text; null until InitEntitySortSql
        /// finds a non-blank sort string.
        /// </summary>
        private Dictionary<string, string> dictEntitySortSql;

        /// <summary>
        /// Parses semicolon-separated segments of the form entities||clause, ignoring segments
        /// without ||. The entity part is trimmed of commas and upper-cased but not split, so
        /// A,B||x is stored under the single key A,B. A repeated entity joins its clauses with a
        /// comma: St_Sb||x desc;St_Sb||y gives ST_SB mapped to x desc,y.
        /// </summary>
        private void InitEntitySortSql()
        {
            if (string.IsNullOrWhiteSpace(this._sortSqlString)) return;

            this.dictEntitySortSql = new Dictionary<string, string>();
            //St_Sb;St_Be
            //St_Sb,D_Be||ORDER BY Fid desc;St_Be||ORDER BY Fid asc
            if (_sortSqlString.Contains(";") || _sortSqlString.Contains("||"))
            {
                var sortSqlArr = _sortSqlString.Split(';');
                for (int i = 0; i < sortSqlArr.Count(); i++)
                {
                    var sortSql = sortSqlArr[i];
                    if (!sortSql.Contains("||"))
                        continue;
                    var entity = sortSql.Substring(0, sortSql.IndexOf("||")).Trim(',').ToUpperInvariant();
                    var orderSql = sortSql.Substring(sortSql.IndexOf("||") + 2);
                    //录入sql出现多个相同实体
                    //St_Sb,St_Sb||ORDER BY Fid desc;St_Sb||ORDER BY Fid asc
                    if (!this.dictEntitySortSql.ContainsKey(entity))
                    {
                        this.dictEntitySortSql[entity] = orderSql;
                    }
                    else
                    {
                        this.dictEntitySortSql[entity] = string.Format("{0},{1}", this.dictEntitySortSql[entity], orderSql);


                    }
                }
            }
        }

        /// <summary>
        /// A clause stored for the entity wins. A sort string with || markers but no entry for this
        /// entity gives no sort, and a plain string without || applies to every entity.
        /// </summary>
        private string GetSortSqlByEntity(string entity)
        {
            if (this.dictEntitySortSql != null)
            {
                if (this.dictEntitySortSql.ContainsKey(entity)) return this.dictEntitySortSql[entity];
            }
            if (_sortSqlString.Contains("||")) return string.Empty;
            return this._sortSqlString;
        }

        /// <summary>
        /// Prefers the field's TextFieldName property and falls back to Key_Text; gives null when
        /// neither is on the row.
        /// </summary>
        private object GetLotFieldTextFieldValue(DynamicObject dy, Field bsdField)
        {
            object fieldValue = null;
            var lotField = bsdField as LotField;
            if (lotField == null || dy == null) return fieldValue;
            if (!string.IsNullOrWhiteSpace(lotField.TextFieldName) && dy.DynamicObjectType.Properties.ContainsKey(lotField.TextFieldName))
            {
                fieldValue = ObjectUtils.Object2String(dy[lotField.TextFieldName]);
            }
            else if (!string.IsNullOrWhiteSpace(lotField.Key))
            {
                string textFieldName = string.Format("{0}_Text", lotField.Key);
                if (dy.DynamicObjectType.Properties.ContainsKey(textFieldName))
                {
                    fieldValue = ObjectUtils.Object2String(dy[textFieldName]);
                }
            }
            return fieldValue;
        }

        /// <summary>
        /// Reads the text column of a base-data text field, or gives null when that column is not
        /// on the row.
        /// </summary>
        private object GetBaseDataTextFieldValue(DynamicObject dy, Field bsdField,bool isNoPermission=false)
        {
            object fieldValue = null;
            var baseDataField = bsdField as BaseDataTextField;
            if (baseDataField != null)
            {
                if (!string.IsNullOrWhiteSpace(baseDataField.TextFieldName) && dy != null && dy.DynamicObjectType.Properties.ContainsKey(baseDataField.TextFieldName))
                {
                    fieldValue = ObjectUtils.Object2String(dy[baseDataField.TextFieldName]);
                }
            }
            return fieldValue;
        }

        /// <summary>
        /// Reads the field from each entry row, joins the texts with commas, and trims trailing
        /// commas. Locale values go into multiLangValue instead, so an all-locale collection yields
        /// an empty string while the list carries the values.
        /// </summary>
        private object GetFieldValueInDynamicObjectCollection(Field field, DynamicObjectCollection entityDynamicObjectCollection, List<LocaleValue> multiLangValue, List<string> args)
        {
            object returnValue = null;
            string result = string.Empty;
            foreach (DynamicObject item in entityDynamicObjectCollection)
            {
                if (field is BasePropertyField)
                {
                    result += GetBasePropertyFieldValueInDynamicObject(field as BasePropertyField, item, multiLangValue, args) + ",";
                }
                else if (item.DynamicObjectType.Properties.Contains(field.PropertyName))
                {
                    result += this.GetFieldValueInDynamicObject(field, item, false, multiLangValue, args) + ",";
                }
            }

            if (!string.IsNullOrWhiteSpace(result))
            {
                returnValue = result.TrimEnd(new char[] { ',' });
            }
            return returnValue;
        }

        /// <summary>
        /// Follows the base property's control field to the referenced record on the row and reads
        /// the source field there, using display field names.
        /// </summary>
        private object GetBasePropertyFieldValueInDynamicObject(BasePropertyField basePropertyField, DynamicObject dataObj, List<LocaleValue> multiLangValue, List<string> args)
        {
            object returnValue = null;
            if (basePropertyField == null || dataObj == null)
                return null;
            var baseDataField = basePropertyField.ControlField as BaseDataField;//基础资料字段
            Field sourceField = basePropertyField.SourceField;//源字段
            if (baseDataField == null || !dataObj.DynamicObjectType.Properties.Contains(baseDataField.PropertyName))
                return null;
            DynamicObject controlObj = dataObj[baseDataField.PropertyName] as DynamicObject;//基础资料对象
            if (controlObj == null)
                return null;
            returnValue = GetFieldValueInDynamicObject(sourceField, controlObj, true, multiLangValue, args);
            return returnValue;
        }

        /// <summary>
        /// Reloads the referenced record by Id through the cache. The base property is read from
        /// the head when the control field is there, otherwise from each row of the control field's
        /// entry.
        /// </summary>
        private object GetBasePropertyFieldValue(Field field, DynamicObject baseDataObj, Kingdee.BOS.Core.Metadata.FormMetadata meta, List<LocaleValue> multiLangValue, List<string> args)
        {
            object returnValue = null;
            if (field is BasePropertyField && baseDataObj != null && baseDataObj.DynamicObjectType.Properties.ContainsKey("Id"))
            {
                BasePropertyField basePropertyField = field as BasePropertyField;
                Field controlField = basePropertyField.ControlField;//基础资料字段
                DynamicObject flexObj = CacheManagner.LoadData(baseDataObj["Id"], meta.BusinessInfo);
                if (flexObj != null)
                {
                    if (flexObj.DynamicObjectType.Properties.ContainsKey(controlField.PropertyName))
                    {
                        returnValue = GetBasePropertyFieldValueInDynamicObject(basePropertyField, flexObj, multiLangValue, args);
                    }
                    else if (flexObj.DynamicObjectType.Properties.ContainsKey(controlField.Entity.EntryName))
                    {
                        DynamicObjectCollection dynamicObjectCollection = flexObj[controlField.Entity.EntryName] as DynamicObjectCollection;
                        if (dynamicObjectCollection != null)
                        {
                            returnValue = GetFieldValueInDynamicObjectCollection(field, dynamicObjectCollection, multiLangValue, args);
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The field adapter does the type-specific read. Locale values are added to multiLangValue
        /// and null is returned; any other value comes back as text.
        /// </summary>
        private object GetFieldValueInDynamicObject(Field field, DynamicObject dataObj, bool useDisplayFieldName, List<LocaleValue> multiLangValue, List<string> args)
        {
            object returnValue = null;
            object fieldValue = null;
            if (!dataObj.DynamicObjectType.Properties.ContainsKey(field.PropertyName))
                return null;
            IFieldAdapter fieldAdapter = FieldDataHandler.CreateFieldAdapter(this, field, useDisplayFieldName, args);
            if (fieldAdapter == null)
                return null;
            fieldValue = fieldAdapter.GetValue(dataObj);
            if (fieldValue == null)
                return null;

            if (fieldValue is LocaleValue)
            {
                multiLangValue.Add(fieldValue as LocaleValue);
            }
            else
            {
                returnValue = fieldValue.ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// Null when the data source or the metadata is missing; otherwise the entity named by the
        /// data source id.
        /// </summary>
        internal Entity GetDataSourceEntity(R1PrintDataSource dataSource)
        {
            if (dataSource == null)
                return null;
            if (FormMetadata == null || FormMetadata.BusinessInfo == null)
                return null;
            return FormMetadata.BusinessInfo.GetEntity(dataSource.DataSourceId);
        }

        /// <summary>
        /// Uses the same id tests as GetData, so attachment and workflow sources report their own
        /// level. Head entities are head level and sub-entries are sub-entity level. Anything else,
        /// including an unknown id, is entity level.
        /// </summary>
        internal DataSourceLevel GetDataSourceLevel(R1PrintDataSource dataSource)
        {
            AbstractDataSource dataSourceProvider;
            if (dataSource.DataSourceId.StartsWith("Attachment."))
            {
                dataSourceProvider = new AttachmentDataSource(dataSource, this);
                return dataSourceProvider.GetDataSourceType();
            }
            else if (dataSource.DataSourceId.Contains("workflow."))
            {
                dataSourceProvider = new WorkFlowDataSource(dataSource, this);
                return dataSourceProvider.GetDataSourceType();
            }
            Entity sourceEntity =this.GetDataSourceEntity(dataSource);
            //标准查询字段（或者附件字段）和当期表头、行数据数据一起，表头级数据源
            if (sourceEntity is HeadEntity)
            {
                return DataSourceLevel.HeadLevel;
            }
            //子单据体，次级数据源
            else if (sourceEntity is SubEntryEntity)
            {
                return DataSourceLevel.SubEntityLevel;
            }
            return DataSourceLevel.EntityLevel;
        }

        /// <summary>
        /// Allowed-field lists keyed by bill id, and by lookup form id for base-data checks.
        /// GetBillData and FormatBaseDataSubFieldValue fill it, and this class only adds to it.
        /// </summary>
        private Dictionary<string, List<FieldAuthResult>> billAllowFieldList;

        /// <summary>
        /// Builds one business object per bill id, carrying the form's permission control and
        /// subsystem, so the permission service answers per bill.
        /// </summary>
        private Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(List<string> billIds, Form billForm)
        {
            List<BusinessObject> objArr = new List<BusinessObject>();

            foreach (var billId in billIds)
            {
                BusinessObject bo = new BusinessObject
                {
                    Id = billForm.Id,
                    pkId = billId,
                    PermissionControl = billForm.SupportPermissionControl,
                    SubSystemId = billForm.SubsysId
                };
                objArr.Add(bo);
            }
            return PermissionServiceHelper.GetAllowFieldList(this.Context, objArr, FieldInv.DefaultAllow);
        }

        #region 对象是否具有某允许的字段

        /// <summary>
        /// 验证是否具有该字段的权限
        /// </summary>
        /// <param name="authResults">某些类型的允许字段</param>
        /// <param name="obj">数据对象</param>
        /// <param name="fieldKey">例如FBILLNO,FMaterielID.FName,FItemClassID.FNumber</param>
        /// <returns>有权限返回true,没有权限返回false</returns>
        private bool GetFieldPermission(List<Kingdee.BOS.Core.Permission.FieldAuthResult> authResults, DynamicObject obj, string fieldKey, string bsdFieldKey = "")
        {
            // A null allow list means the field is allowed. Results are cached per organization
            // under BaseKey_FieldKey, or _FieldKey without a base key, so one organization's
            // answer is reused for every row and bill of that organization. The cache is read only
            // under org filtering but written in both cases. The organization property falls back
            // to its _Id form, and a missing or empty organization gives 0.
            if (authResults == null)
            {
                return true;
            }

            //如果单据设置有组织字段且启用则进行组织的校验
            //缓存单据使用组织标志缓存
            if (this.useOrgFilterAndOrgKey == null)
            {
                string orgKey = string.Empty;
                bool isUseOrgFilter = Kingdee.BOS.Core.Permission.Utils.IsUseOrgFilter(out orgKey, this.FormMetadata.BusinessInfo, null);
                this.useOrgFilterAndOrgKey = new Tuple<bool, string>(isUseOrgFilter, orgKey);
            }
            //修改使用组织可修改后的权限缓存 20160524 begin
            string fiasldKey2 = bsdFieldKey + "_" + fieldKey;
            //修改使用组织可修改后的权限缓存 20160524 end
            long orgValue = 0;
            if (this.useOrgFilterAndOrgKey.Item1)
            {
                string orgPropertyName = this.useOrgFilterAndOrgKey.Item2;
                if (!obj.DynamicObjectType.Properties.ContainsKey(orgPropertyName))
                {
                    orgPropertyName = orgPropertyName + "_Id";
                }
                //数据区文件管理中的单据/新增银行账户等无使用组织
                if (obj.DynamicObjectType.Properties.ContainsKey(orgPropertyName) && obj[orgPropertyName] != null)
                {
                    long.TryParse(obj[orgPropertyName].ToString(), out orgValue);
                }
                //修改使用组织可修改后的权限缓存 20160524 begin
                if (this.orgFieldKeyAllowDictionary.ContainsKey(orgValue))
                {
                    Dictionary<string, bool> temp = this.orgFieldKeyAllowDictionary[orgValue];
                    if (temp.ContainsKey(fiasldKey2))
                    {
                        return temp[fiasldKey2];
                    }
                }
                //修改使用组织可修改后的权限缓存 20160524 end
            }
            bool haveFieldAllow = this.GetFieldPermission(authResults, this.useOrgFilterAndOrgKey.Item1, orgValue, fieldKey);

            //修改使用组织可修改后的权限缓存 20160524 begin
            if (!this.orgFieldKeyAllowDictionary.ContainsKey(orgValue))
                this.orgFieldKeyAllowDictionary[orgValue] = new Dictionary<string, bool>();//修改使用组织可修改后的权限缓存 20160524 
            this.orgFieldKeyAllowDictionary[orgValue][fiasldKey2] = haveFieldAllow;//修改使用组织可修改后的权限缓存 20160524 
            //修改使用组织可修改后的权限缓存 20160524 end

            return haveFieldAllow;
        }

        /// <summary>
        /// Under org filtering, the first result for the row's organization decides, and
        /// organization 0 or no matching result denies. Without it, a limit-mode form applies
        /// allow-and-deny-first across all results; otherwise any result that allows the field is
        /// enough.
        /// </summary>
        private bool GetFieldPermission(List<FieldAuthResult> authResults, bool isUseOrgFilter, long orgValue, string fieldKey)
        {
            if (isUseOrgFilter)
            {
                //防止使用组织为0，避免全部字段权限都有，只支持精准取权限
                if (orgValue > 0)
                {
                    foreach (FieldAuthResult result in authResults)
                    {
                        if (orgValue != result.Org.Id)
                        {
                            continue;
                        }
                        return result.FieldAllow(fieldKey);
                    }
                }
                return false;
            }
            else
            {
                var formElement = this.FormMetadata.BusinessInfo.GetForm();
                if (formElement.ElementType == ElementType.ElementType_Form && formElement.StrategyType == StrategyType.LimitMode)
                {
                    return FieldAuthResult.FieldIsAllowAndDenyFirst(authResults, fieldKey);
                }
                foreach (FieldAuthResult result in authResults)
                {
                    if (result.FieldAllow(fieldKey))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Per-field permission check on a row set row. Only the part before the first dot counts,
        /// so FItemClassID.FName checks FItemClassID. A nested organization object contributes its
        /// first property. No row, no PK or no allow list means allowed. Answers are cached under
        /// the bare field key, which differs from the _FieldKey keys of the other overload, in the
        /// same per-organization dictionary.
        /// </summary>
        internal override bool GetFieldPermission(MultiCursorRowSet rowSet, string field)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field))
            {
                return true;
            }

            
            string pkFieldName = billForm.PkFieldName;

            if (pkFieldName == null || billAllowFieldList == null)
            {
                return true;
            }

            //如果单据设置有组织字段且启用则进行组织的校验
            //缓存单据使用组织标志缓存
            if (this.useOrgFilterAndOrgKey == null)
            {
                string orgKey = string.Empty;
                bool useOrgFilter = Kingdee.BOS.Core.Permission.Utils.IsUseOrgFilter(out orgKey, this.FormMetadata.BusinessInfo, null);
                this.useOrgFilterAndOrgKey = new Tuple<bool, string>(useOrgFilter, orgKey);
            }

            //确定存储过程返回的主单据主键值，进而找到相对应的权限过滤器

            DynamicObject dataObj = rowSet.GetCurRowData();

            if (dataObj == null)
            {
                return true;

            }

            //为了验证权限，关键字一般是是FClassTypeID.FName形式
            string fieldKey = field.Split('.')[0];
            //修改使用组织可修改后的权限缓存 20160522 begin
            bool isUseOrgFilter= this.useOrgFilterAndOrgKey.Item1;
            string orgPropertyName = this.useOrgFilterAndOrgKey.Item2;
            long orgValue = 0;
            if (isUseOrgFilter)
            {
                //数据区文件管理中的单据/新增银行账户等无使用组织
                object orgObj = null;
                if (dataObj.DynamicObjectType.Properties.ContainsKey(orgPropertyName))
                {
                    orgObj = dataObj[orgPropertyName];
                }
                if (orgObj == null && dataObj.DynamicObjectType.Properties.ContainsKey(orgPropertyName + "_Id"))
                {
                    orgObj = dataObj[orgPropertyName + "_Id"];
                }
                DynamicObject orgInBVo = orgObj as DynamicObject;
                if (orgInBVo != null)
                {
                    orgValue = ObjectUtils.Object2Int64(orgInBVo[0], 0);
                }
                else if (orgObj != null)
                {
                    long.TryParse(orgObj.ToString(), out orgValue);
                }
            }
            if (this.orgFieldKeyAllowDictionary.ContainsKey(orgValue))
            {
                Dictionary<string, bool> temp = this.orgFieldKeyAllowDictionary[orgValue];
                if (temp.ContainsKey(fieldKey))
                {
                    return temp[fieldKey];
                }
            }

            //修改使用组织可修改后的权限缓存 20160522 end

            if (!dataObj.DynamicObjectType.Properties.ContainsKey(pkFieldName))
            {
                return true;
            }
            
            string objId = ObjectUtils.Object2String(dataObj[pkFieldName]);
            List<FieldAuthResult> allowListResult = null;
            this.billAllowFieldList.TryGetValue(objId, out allowListResult);
            
            if (allowListResult == null)
            {
                return true;
            }

            //如果单据设置有组织字段且启用则进行组织的校验
            bool haveFieldAllow = this.GetFieldPermission(allowListResult, isUseOrgFilter, orgValue, fieldKey);

            //修改使用组织可修改后的权限缓存 20160522 begin
            if (!this.orgFieldKeyAllowDictionary.ContainsKey(orgValue))
                this.orgFieldKeyAllowDictionary[orgValue] = new Dictionary<string, bool>();//修改使用组织可修改后的权限缓存 20160522 
            this.orgFieldKeyAllowDictionary[orgValue][fieldKey] = haveFieldAllow;//修改使用组织可修改后的权限缓存 20160522 
            //修改使用组织可修改后的权限缓存 20160522 end

            return haveFieldAllow;                  
        }

        /// <summary>
        /// Only the approver e-signature field is gated. It shows when the permission column holds
        /// "1" or has no value; every other field is allowed.
        /// </summary>
        internal override bool GetWorkflowPermission(MultiCursorRowSet rowSet,string field)
        {
            if (!StringUtils.EqualsIgnoreCase(field, "ac_approve_FReceiverESignature"))
                return true;
            object permissionFiledValue = rowSet.GetFieldData("ac_approve_FESignaturePermission");
            if (permissionFiledValue == null)
                return true;
            return StringUtils.EqualsIgnoreCase(permissionFiledValue.ToString(), "1");
        }
      #endregion

        /// <summary>
        /// Returns null when the form metadata is incomplete; otherwise asks the workflow service
        /// for the bill's e-signatures, with physical paths.
        /// </summary>
        internal List<ESignatureResult> GetEsignatureInfos(string pkVal, Dictionary<string, object> args = null)
        {
            List<ESignatureResult> esignatures = null;
            if (this.FormMetadata == null || this.FormMetadata.BusinessInfo == null || this.FormMetadata.BusinessInfo.GetForm() == null)
                return null;
            string formId = this.FormMetadata.BusinessInfo.GetForm().Id;
            ESignatureParam param = new ESignatureParam()
            {
                BillId = pkVal,
                FormId = formId,
                RetPhysicalPath = true
            };
            esignatures = ProcManageServiceHelper.GetPrcESignatureResults(this.Context, param); 
            return esignatures;
        }


        #region private methods


        /// <summary>
        /// Collects the entry ids chosen for this entity into _entityDic under
        /// EntityKey_EntryPkFieldName. With a job, the ids come from each job item's selection
        /// nodes (PrimaryKeyValue). Without one, they come from the export selection (EntityValue).
        /// The method only adds, so ids from earlier calls stay, and nodes of other entities are
        /// ignored.
        /// </summary>
        private void InitEntrynfo(Entity sourceEntity)
        {
            //当前打印是行打印，对于分单，多次打印，最终：对于两次打印，生成这样的描述文件：1#3#5#7;2#4#6#
            //记录可能有被打印过的行

            if (this.currentJob != null && this.currentJob.PrintJobItems != null)
            {
                foreach (PrintJobItem item in this.currentJob.PrintJobItems)
                {
                    if (item == null || item.RootNode == null || item.RootNode.SelectNode == null || item.RootNode.SelectNode.Count == 0)
                        continue;

                    foreach (var eyNode in item.RootNode.SelectNode)
                    {
                        var entity = this.FormMetadata.BusinessInfo.GetEntity(eyNode.EntityKey);
                        if (entity == null)
                            continue;
                        if (!StringUtils.EqualsIgnoreCase(sourceEntity.Key, entity.Key))
                            continue;
                        var eyID = string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName);
                        if (!this._entityDic.ContainsKey(eyID))
                        {
                            this._entityDic[eyID] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        }
                        this._entityDic[eyID].Add(eyNode.PrimaryKeyValue);
                    }
                }
            }
            else if (this.currentJob == null && PrintExportInfo != null && PrintExportInfo.ExportSelectNodeDic != null)
            {
                foreach (KeyValuePair<string, HashSet<ExportSelectNode>> keyValuePair in this.PrintExportInfo.ExportSelectNodeDic)
                {
                    if (keyValuePair.Value == null || keyValuePair.Value.Count == 0)
                        continue;

                    foreach (var eyNode in keyValuePair.Value)
                    {
                        var entity = this.FormMetadata.BusinessInfo.GetEntity(eyNode.EntityKey);
                        if (entity == null)
                            continue;
                        if (!StringUtils.EqualsIgnoreCase(sourceEntity.Key, entity.Key))
                            continue;
                        var eyID = string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName);
                        if (!this._entityDic.ContainsKey(eyID))
                        {
                            this._entityDic[eyID] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        }
                        this._entityDic[eyID].Add(eyNode.EntityValue);
                    }
                }
            }
        }

        /// <summary>
        /// 拼接实体Id过滤条件
        /// </summary>
        private string GetEntityFilterString(R1PrintDataSource dataSource)
        {
            // Returns the data source filter joined by AND with an entry-id condition built from
            // _entityDic. One id gives Key=id, and several give Key IN (...). Example: entity
            // FEntity with PK FEntryID and ids 5 and 9 gives FEntity_FEntryID IN (5,9). Quoting
            // follows the bill form's PK type, and otherwise each id is parsed as a long. Without
            // a matching selection, only the data source filter is returned.
            if (dataSource == null)
                return string.Empty;

            Entity sourceEntity = BusinessInfo.GetEntity(dataSource.DataSourceId);
            if (sourceEntity == null)
                return dataSource.FilterString;

            if (this._entityDic == null || this._entityDic.Count < 1)
                return dataSource.FilterString;

            var eyID = string.Format("{0}_{1}", sourceEntity.Key, sourceEntity.EntryPkFieldName);
            if (!this._entityDic.ContainsKey(eyID))
                return dataSource.FilterString;

            HashSet<string> entityIds = this._entityDic[eyID];
            if (entityIds == null || entityIds.Count == 0)
                return dataSource.FilterString;

            var filter = string.Empty;
            List<string> tempIds;
            if (BusinessInfo.GetForm().PkFieldType == EnumPkFieldType.StringField)
            {
                tempIds = entityIds.Select(x => string.Format("'{0}'", EscapeSqlString(x))).ToList();
            }
            else
                tempIds = entityIds.Select(x => long.Parse(x).ToString()).ToList();
            if (tempIds.Count == 1)
            {
                filter = StringUtils.JoinFilterString(dataSource.FilterString, string.Format("{0}={1}", eyID, tempIds[0]), "AND");
            }
            else
            {
                filter = StringUtils.JoinFilterString(dataSource.FilterString, string.Format("{0} IN ({1})", eyID, string.Join(",", tempIds)), "AND");
            }
            return filter;
        }

        #endregion

    }
}
