/*
 * Gives print code one point of access to a report's data sets: each data set is read through a
 * cursor-style visitor, looked up by data set id. The first lookup builds every visitor from the
 * report model's data extends and links a visitor to the visitors its parameters take values from.
 * Later lookups can add visitors for names such as "X_n", which reuse the visitor "X" but get
 * their own row set object. The id "context" reads system values from the variant listener. The
 * nested creator turns each data extend into a data source description and adds dynamic field
 * expressions taken from the runtime config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.Metadata;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    public class RuntimeModel
    {
        #region F i e l d

        /// <summary>
        /// Read by the data visitor build and by ConfigInstance. Both results are cached on first
        /// use, so setting another report model afterwards does not rebuild them.
        /// </summary>
        private ReportModel reportModel;

        /// <summary>
        /// Maps data set id to R1PDataVisitor. It is null until GetDataVisitors first runs. Keys
        /// are matched case-sensitively, and GetDataVisitor can add derived keys later.
        /// </summary>
        private Hashtable mapDataVisitor;

        /// <summary>
        /// Supplies values for the "context" data set when no visitor of that name exists. If it is
        /// null, those lookups return null.
        /// </summary>
        private IPrintVariantListener variantListener;

        // 设置RuntimeDsInfo的创建对象
        private IRtDsInfoCreator rtDsInfoCreator;

        private List<ReportModel> reportModels;

        private DynamicFormViewPlugInProxy _eventProxy;

        /// <summary>
        /// 运行时数据提供器
        /// </summary>
        private AbstractPrintDataProvider _dataProvider;

        /// <summary>
        /// 需要重新初始化数据源列表
        /// </summary>
        private List<string> ReInitDataSource; //存储数据源部分是否需要重新初始化

        /// <summary>
        /// 获取打印配置信息
        /// </summary>
        private RuntimeConfig _runtimeConfig;

        /// <summary>
        /// 获取打印配置参数信息
        /// </summary>
        private readonly NotePrintOption notePrintOption;

        /// <summary>
        /// 后台任务创建者
        /// </summary>
        public string BackPrintTaskCreator { get; set; }

        private ExportFileType exportFileType = ExportFileType.PDF;

        /// <summary>
        /// 是否为导出状态
        /// </summary>
        private bool isExportRunTime;

        /// <summary>
        /// 分组级别的字段名称
        /// </summary>
        private string groupLevelFieldName;

        /// <summary>
        /// 是否为后台任务
        /// </summary>
        private bool isBackgroundPrintTask;

        /// <summary>
        /// 是否需要生成目录（自动化任务）
        /// </summary>
        private bool isGenerateCatalogue;
        /// <summary>
        /// 自动化任务批量打印，打印记录操作
        /// </summary>
        private List<PrintedInfo> printedInfoLsit;

        private PrintCacheManager printCacheManager;

        /// <summary>
        /// 是否已经自定义导出pdf
        /// </summary>
        private bool usedCustomExportPDF;
        #endregion

        #region P r o p e r t y

        public ReportModel ReportModel
        {
            get { return reportModel; }
            set { reportModel = value; }
        }

        public IPrintVariantListener VariantListener
        {
            get { return variantListener; }
            set { variantListener = value; }
        }

        public List<ReportModel> ReportModels
        {
            get { return reportModels;  }
            set { reportModels = value; }
        }

       public DynamicFormViewPlugInProxy EventProxy
        {
            get
            {
                return _eventProxy;
            }
            set { _eventProxy = value; }
        }

        /// <summary>
        /// 运行时数据提供器
        /// </summary>
        public AbstractPrintDataProvider DataProvider
        {
            get { return _dataProvider; }
            // The value must not be null, because the setter calls InitConfig on it straight away
            // with ConfigInstance. That call may create and cache the runtime config.
            set
            {
                _dataProvider = value;
                _dataProvider.InitConfig(this.ConfigInstance);
            }
        }
        #endregion

        /// <summary>
        /// This overload leaves notePrintOption null, so Option, StaticRes and TrackInfo all return
        /// null.
        /// </summary>
        [Obsolete()]
        public RuntimeModel(ReportModel model)
        {
            ReportModel = model;
        }
        /// <summary>
        /// Wraps the resource cache in a new NotePrintOption that has only StaticResource set.
        /// TrackInfo is therefore whatever a new NotePrintOption holds by default.
        /// </summary>
        public RuntimeModel(ReportModel model,StaticResource resCache)
        {           
            reportModel = model;
            //取得语言和资源信息   
            this.notePrintOption = new NotePrintOption()
            { StaticResource = resCache };

        }
        public RuntimeModel(ReportModel model, NotePrintOption option)
        {
            reportModel=model;
            this.notePrintOption = option;
        }

        /// <summary>
        /// Takes effect only if called before the visitors are first built. After that, the creator
        /// is not consulted again.
        /// </summary>
        public void SetRuntimeDsInfoCreator(IRtDsInfoCreator creator)
        {
            rtDsInfoCreator = creator;
        }

        /// <summary>
        /// Falls back to DefaultRtDsInfoCreator on first use and keeps it, so later calls return
        /// the same instance.
        /// </summary>
        private IRtDsInfoCreator GetRuntimeDsInfoCreator()
        {
            if (rtDsInfoCreator == null)
            {
                rtDsInfoCreator = new DefaultRtDsInfoCreator();
            }
            return rtDsInfoCreator;
        }

        #region I n t e r f a c e

        /// <summary>
        /// 使用当前的数据提供者，初始化整个报表对象，多次调用会初始化多次
        /// </summary>
        /// <param name="dataProvider"></param>
        public void HookDataProvider(AbstractPrintDataProvider dataProvider)
        {
            // 不能通过显示参数为NULL，使用工厂使用默认的实现
            HookDataProvider(dataProvider, null);
            // The visitors get the provider first, with a null interior factory, and only then is
            // the DataProvider property set. Setting the property is what runs InitConfig on the
            // provider.
            this.DataProvider = dataProvider;
        }

        /// <summary>
        /// Returns null unless the current provider is a BaseDataProvider.
        /// </summary>
        internal Context SystemContext
        {
            get
            {
                BaseDataProvider provider = this.DataProvider as BaseDataProvider;
                return provider == null ? null : provider.Context;
            }
        }

        /// <summary>
        /// Built once and then cached. A report model that is not a TemplateModel gives a config
        /// created from null config text and a null template number.
        /// </summary>
        internal RuntimeConfig ConfigInstance
        {
            get
            {
                if (this._runtimeConfig == null)
                {
                    string config = null;
                    string templateNumber = null;
                    TemplateModel singleModel = this.reportModel as TemplateModel;
                    if (singleModel != null)
                    {
                        config = singleModel.Config;
                        templateNumber = singleModel.Code;
                    }

                    this._runtimeConfig = ConfigUtil.CreateConfig(config,templateNumber);
                }
                return this._runtimeConfig;
            }

        }
        /// <summary>
        /// Building the visitors is triggered here if they do not exist yet. Every visitor in the
        /// map, including derived ones added so far, gets the same provider and interior factory.
        /// Hashtable gives no particular visiting order.
        /// </summary>
        public void HookDataProvider(AbstractPrintDataProvider dataProvider, AbstractInteriorDataProviderFactory dpf)
        {
            R1PDataVisitor[] arr = this.GetAllDataVisitors();
            for (int i = 0; i < arr.Length; i++)
            {
                R1PDataVisitor dataVisitor = arr[i];
                dataVisitor.SetDataProvider(dataProvider);
                dataVisitor.SetInteriorImpl(dpf);
            }
        }

        /// <summary>
        /// Forwards to every visitor currently in the map. Visitors are built first if they do not
        /// exist yet.
        /// </summary>
        public void ReInitialize()
        {
            var arr = GetAllDataVisitors();
            for (int i = 0; i < arr.Length; i++)
            {
                R1PDataVisitor dataVisitor = arr[i];
                dataVisitor.ReInitialize();
            }
        }

        /// <summary>
        /// Copies the values into an array so callers loop over a snapshot. Visitors that
        /// GetDataVisitor adds later are not part of that snapshot.
        /// </summary>
        private R1PDataVisitor[] GetAllDataVisitors()
        {
            var arr = new R1PDataVisitor[GetDataVisitors().Values.Count];
            GetDataVisitors().Values.CopyTo(arr, 0);
            return arr;
        }

        /// <summary>
        /// Builds the map in two passes, because a parameter can point to a data set that has not
        /// been built yet. Pass one creates and registers a visitor for each data extend, in order.
        /// Pass two links the references that were deferred.
        /// </summary>
        private Hashtable GetDataVisitors()
        {
            if (mapDataVisitor == null)
            {
                mapDataVisitor = new Hashtable();
                ArrayList relationCache = new ArrayList();

                // 第一步建立自身的映射关系
                DataExtend[] des = reportModel.DataManager.GetDataExtends();
                // A reference to a data set earlier in this order is linked inside
                // BuildDataVisitor. A reference to a later one is queued in relationCache as a
                // pair: referenced id, then dependent id.
                for (int i = 0; i < des.Length; i++)
                {
                    DataExtend de = des[i];
                    BuildDataVisitor(de, relationCache);
                }

                // 第二步，处理表连接关系
                if (relationCache.Count > 0)
                {
                    // Each queued pair is looked up by id. The referenced visitor records the
                    // dependent as relative, and the dependent records the referenced one as
                    // associate, the same links BuildDataVisitor makes for references it can
                    // resolve at once.
                    for (int i = relationCache.Count - 1; i >= 0; i--)
                    {
                        String[] rows = (String[])relationCache[i];
                        R1PDataVisitor vis1 = (R1PDataVisitor)mapDataVisitor[rows[0]];
                        R1PDataVisitor vis2 = (R1PDataVisitor)mapDataVisitor[rows[1]];
                        // If the referenced id never became a visitor, the pair is dropped without
                        // a link.
                        if (vis1 != null)
                        {
                            vis1.AddRelativeDataVisitor(vis2);
                            vis2.AddAssociateDataVisitor(vis1);
                        }
                    }
                }
            }

            return mapDataVisitor;
        }

        /// <summary>
        /// 创建数据控制器。
        /// </summary>
        /// <param name="dataExt"></param>
        /// <param name="relationCache">需要缓存的数据访问器，有些访问器因为关联关系未定义还无法创建，因此需要缓存</param>
        /// <returns></returns>
        private R1PDataVisitor BuildDataVisitor(DataExtend dataExt, ArrayList relationCache)
        {
            
            // The creator fills the data source description. Then the used fields and stat-once
            // fields for this data set name come from the report model.
            SystemR1PrintDataSource rtDataSource = GetRuntimeDsInfoCreator().CreateDsInfo(dataExt, this);
            List<string>  StatOnceFields=null;
            rtDataSource.SetUsedFields(this.reportModel.NewGetUsedFieldInfo(dataExt.Name,ref StatOnceFields));
            // Only a non-null result replaces what the creator left in StatOnceFields.
            if (StatOnceFields!=null) {
                rtDataSource.StatOnceFields=StatOnceFields;
            }

            R1PDataVisitor visitor = new R1PDataVisitor(rtDataSource);
            // Each parameter source becomes a runtime parameter. It either points to a field of
            // another data set or carries a constant value.
            IList srcList = dataExt.GetParamSources();
            for (int i = 0; i < srcList.Count; i++)
            {
                DataParameterSource dpSrc = (DataParameterSource)srcList[i];
                SystemR1PrintDataParameter dataParam = new SystemR1PrintDataParameter(dpSrc.Name);
                String refName = dpSrc.GetReferenceDataName();//数据集绑定信息
                if (refName != null)
                {
                    // For a reference, GetValue gives the field id in the referenced data set. For
                    // a constant, GetValue gives the value itself.
                    dataParam.AssociatedSourceId = refName;
                    dataParam.AssociatedFieldId = dpSrc.GetValue();
                    // Looks only at visitors built earlier in this pass. A missing one means the
                    // referenced data set comes later, so the link is deferred.
                    R1PDataVisitor refDataVisitor = (R1PDataVisitor)mapDataVisitor[refName];
                    if (refDataVisitor == null)
                    {
                        // 延迟添加RELATION
                        relationCache.Add(new String[] { refName, rtDataSource.DataSourceId });
                    }
                    else
                    {
                        refDataVisitor.AddRelativeDataVisitor(visitor);
                        visitor.AddAssociateDataVisitor(refDataVisitor);
                    }
                }
                else
                {
                    // 参数取值为常量
                    dataParam.Value = dpSrc.GetValue();
                }
                rtDataSource.AddParam(dataParam);
            }
            // With a duplicate data set id, the first visitor stays in the map. The later one is
            // still returned and may already have been linked to its referenced visitor.
            if (!mapDataVisitor.ContainsKey(rtDataSource.DataSourceId))
            {
                // 解决无数据集 #171353
                mapDataVisitor.Add(rtDataSource.DataSourceId, visitor);
            }
            return visitor;
        }

        /// <summary>
        /// Returns null for a null or empty id, and for an id that has no visitor and cannot be
        /// derived.
        /// </summary>
        private R1PDataVisitor GetDataVisitor(String dataSource)
        {
            // The map is built even when the id turns out to be empty.
            var visitors = this.GetDataVisitors();
            if (string.IsNullOrEmpty(dataSource)) return null;
            // An unknown id that contains "_" is treated as a derived copy of the data set named
            // by the text before its last "_".
            if (!visitors.ContainsKey(dataSource) && dataSource.Contains("_"))
            {
                // ReInitDataSource records which derived names have already been created.
                if (ReInitDataSource == null)
                    ReInitDataSource = new List<string>();

                //原来的数据访问器不存在某张表数据集，需要重新分析
                if (!ReInitDataSource.Contains(dataSource))
                {
                    // Example: "Entry_Sub_2" gives main "Entry_Sub". If no "Entry_Sub" visitor
                    // exists, nothing is recorded, so the same name is tried again on the next
                    // call.
                    string mainDataSource = dataSource.Substring(0, dataSource.LastIndexOf("_"));
                    if (visitors.ContainsKey(mainDataSource))
                    {
                        R1PDataVisitor mainVst = (R1PDataVisitor)visitors[mainDataSource];
                        // The new visitor shares the main visitor's data source description. It
                        // also takes the main visitor's associate and relative list objects by
                        // reference, plus its provider and interior implementation.
                        R1PDataVisitor dataVistor = new R1PDataVisitor(mainVst.GetSystemR1PrintDataSource());
                        dataVistor.AssosiateDataVistors = mainVst.AssosiateDataVistors;
                        dataVistor.RelativeDataVisitors = mainVst.RelativeDataVisitors;
                        dataVistor.SetDataProvider(mainVst.GetDataProvider());
                        dataVistor.SetInteriorImpl(mainVst.GetInteriorImpl());
                        // When the main visitor already holds rows, the copy gets a separate row
                        // set object from ObjectUtils.CreateCopy, with the permission parameters
                        // carried over. SecondSpring is called on that row set, the data-changed
                        // flag is cleared, and the cursor is moved to the first row if there is
                        // one.
                        if (mainVst.DataVisitorMultiCursorRowSet != null)
                        {
                            MultiCursorRowSet multiCursorRowSet = (MultiCursorRowSet)ObjectUtils.CreateCopy(mainVst.DataVisitorMultiCursorRowSet);
                            multiCursorRowSet.SetPermissionPara(mainVst.DataVisitorMultiCursorRowSet);
                            dataVistor.DataVisitorMultiCursorRowSet = multiCursorRowSet;
                            dataVistor.DataVisitorMultiCursorRowSet.SecondSpring();
                            dataVistor.IsDataChanged = false;
                            if (dataVistor.HasNext())
                            {
                                dataVistor.Next();
                            }
                        }                        
                        // The derived name is added to the shared map, so the lookup below finds
                        // it and later calls skip this branch.
                        ReInitDataSource.Add(dataSource);
                        mapDataVisitor.Add(dataSource, dataVistor);
                    }
                }
            }
            if (string.IsNullOrEmpty(dataSource) || !visitors.ContainsKey(dataSource))
            {
                return null;
            }
            return (R1PDataVisitor)visitors[dataSource];
        }

        /// <summary>
        /// Returns 0 when the data set has no visitor.
        /// </summary>
        public int GetRowsCount(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.GetRowsCount();
            }
            return 0;
        }

        public Hashtable GetFieldMapping(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.GetFieldMapping();
            }
            return null;
        }

        public bool HasNext(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.HasNext();
            }
            return false;
        }

        public bool Next(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.Next();
            }
            return false;
        }

        public bool GetStay(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.IsStay;
            }
            return false;
        }

        public void SetStay(String dataSource, bool isStay)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                visitor.IsStay = isStay;
            }
        }

        /// <summary>
        /// Before reading, any visitor whose data changed or that sits before the first row is
        /// moved one row forward, unless it is at the end. This way the first read lands on a real
        /// row without the caller moving the cursor.
        /// </summary>
        public Object GetFieldData(String dataSource, String field,Boolean isMerged)
        {
            // For "context", a visitor named "context" is used if the data extends defined one.
            // Otherwise the value comes from GetSystemParamValue.
            if (dataSource == "context")
            {
                // 系统参数处理
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    if (visitor.IsDataChanged || visitor.IsBOF())
                    {
                        if (!visitor.IsEOF())
                        {
                            visitor.Next();
                        }
                    }
                    return visitor.GetFieldData(field);
                }
                else return GetSystemParamValue(dataSource, field);
            }
            else
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    if (visitor.IsDataChanged || visitor.IsBOF())
                    {
                        if (!visitor.IsEOF())
                        {
                            visitor.Next();
                        }
                    }
                    //不同的数据集可能存在工程师角色审批、转派、审批太自个的权限。判断打印的数据集是不是工程师角色的审批节点、转派节点、审批太自个节点。
                    if (dataSource.Contains("workflow."))
                    {
                        // Data sets whose id contains "workflow." store fields with an "ac_"
                        // prefix. For example, field "status" is read as "ac_status". The isMerged
                        // flag is ignored on this path.
                        string wfField = "ac_" + field;
                        return visitor.GetFieldData(wfField);
                    }
                    else
                    {
                        // isMerged selects the merged value of the field instead of the plain
                        // value of the current row.
                        if (isMerged)
                        {
                            return visitor.GetMergedFieldData(field);
                        }
                        else
                        {
                            return visitor.GetFieldData(field);
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        ///  根据数据集名称以及字段名称取准备打印的原值(不考虑分组等其他字段)
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        internal Object GetRealFieldData(String dataSource, String field, Boolean isMerged)
        {
            // Works like GetFieldData, with two differences: "context" has no special case, and
            // merged reads go through GetMergedFieldDataByGetField.
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                if (visitor.IsDataChanged || visitor.IsBOF())
                {
                    if (!visitor.IsEOF())
                    {
                        visitor.Next();
                    }
                }
                //不同的数据集可能存在工程师角色审批、转派、审批太自个的权限。判断打印的数据集是不是工程师角色的审批节点、转派节点、审批太自个节点。
                if (dataSource.Contains("workflow."))
                {
                    string wfField = "ac_" + field;
                    return visitor.GetFieldData(wfField);
                }
                else
                { 
                    if (isMerged)
                    {

                        return visitor.GetMergedFieldDataByGetField(field);                        
                    }
                    else
                    {
                        return visitor.GetFieldData(field);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Positions the cursor the same way as GetFieldData, then reads the field relative to the
        /// current row by rowDiff. The "ac_" prefix is applied for workflow data sets.
        /// </summary>
        internal Object GetOriginalFieldValue(String dataSource, String field, int rowDiff)
        {
            if (dataSource == "context")
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    if (visitor.IsDataChanged || visitor.IsBOF())
                    {
                        if (!visitor.IsEOF())
                        {
                            visitor.Next();
                        }
                    }
                    return visitor.GetOriginalFieldData(field,rowDiff);
                }
                else return GetSystemParamValue(dataSource, field);
            }
            R1PDataVisitor visitors = GetDataVisitor(dataSource);
            if (visitors != null)
            {
                if (visitors.IsDataChanged || visitors.IsBOF())
                {
                    if (!visitors.IsEOF())
                    {
                        visitors.Next();
                    }
                }
                if (dataSource.Contains("workflow."))
                {
                    field = "ac_" + field;
                }
                return visitors.GetOriginalFieldData(field, rowDiff);
            }
            return null;
        }

        /// <summary>
        /// "context" always goes to the system parameter lookup here, even when a "context" visitor
        /// exists. The cursor is not advanced before the read.
        /// </summary>
        public Object GetPreviousRowFieldData(String dataSource, String field)
        {
            if (dataSource == "context")
            {
                // 系统参数处理
                return GetSystemParamValue(dataSource, field);
            }
            else
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    return visitor.GetPreviousRowFieldData(field);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same rules as GetPreviousRowFieldData, but reads the row ahead through
        /// GetPropheticRowFieldData.
        /// </summary>
        public Object GetPropheticRowFieldData(String dataSource, String field)
        {
            if (dataSource == "context")
            {
                // 系统参数处理
                return GetSystemParamValue(dataSource, field);
            }
            else
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    return visitor.GetPropheticRowFieldData(field);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The dataSource argument is passed through to the listener unchanged.
        /// </summary>
        private Object GetSystemParamValue(String dataSource, String field)
        {
            if (VariantListener != null)
            {
                // For a background task with a non-empty creator name, the case-sensitive field
                // "currentuser" returns that creator name instead of asking the listener.
                if (string.Equals(field, "currentuser") && this.IsBackgroundPrintTask
                    && !StringUtils.IsEmpty(BackPrintTaskCreator))
                {
                    return BackPrintTaskCreator;
                }
                else
                    return VariantListener.RequestVar(dataSource, field);
            }
            return null;
        }

        public Type GetFieldType(String dataSource, String field)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null) 
            {
                return visitor.GetFieldType(field);
            }
            return null;
        }

        /// <summary>
        /// An unknown data set counts as both at end and at start, so cursor loops over it stop at
        /// once.
        /// </summary>
        public bool IsEOF(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.IsEOF();
            }
            return true;
        }

        public bool IsBOF(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.IsBOF();
            }
            return true;
        }

        public void SecondSpring(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                visitor.SecondSpring();
            }
        }

        /// <summary>
        /// Returns -1 when the data set has no visitor.
        /// </summary>
        public int GetCurrentPositon(String dataSource)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.GetCurrentPositon();
            }
            return -1;
        }

        /// <summary>
        /// "context" never returns row data here, even if a visitor of that name exists.
        /// </summary>
        public DataTable GetCurrentRowData(String dataSource)
        {
            if (dataSource != "context")
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    return visitor.GetCurrentRowData();
                }
            }
            return null;
        }

        /// <summary>
        /// 移动数据集的指针
        /// </summary>
        /// <param name="dataSource">数据集ID</param>
        /// <param name="cursorIndex">目标记录行</param>
        /// <returns>移动是否成功</returns>
        public bool MoveCursor(String dataSource,int cursorIndex)
        {
            // Returns false for "context" and for unknown data sets. Otherwise it returns the
            // visitor's own result for moving to cursorIndex.
            if (dataSource != "context")
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    return visitor.MoveCursor(cursorIndex);
                }
            }
            return false;
        }

        /// <summary>
        /// Positions the cursor like GetFieldData before checking. Workflow data sets are checked
        /// through HasWorkflowPermission with the "ac_" field name.
        /// </summary>
        internal bool HasPermission(String dataSource, String field)
        {
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                if (visitor.IsDataChanged || visitor.IsBOF())
                {
                    if (!visitor.IsEOF())
                    {
                        visitor.Next();
                    }
                }
                //不同的数据集可能存在工程师角色审批、转派、审批太自个的权限。判断打印的数据集是不是工程师角色的审批节点、转派节点、审批太自个节点。
                if (dataSource.Contains("workflow."))
                {
                    string wfField = "ac_" + field;
                    return visitor.HasWorkflowPermission(wfField);
                }
                else
                {
                    return visitor.HasPermission(field);
                }               
            }
            // A data set with no visitor reports true.
            return true;
        }

        /// <summary>
        /// Returns false for "context" and for unknown data sets. Otherwise the visitor evaluates
        /// the expression against its current row.
        /// </summary>
        internal bool ValidateCurRow(string dataSource,string expression)
        {
            if (dataSource != "context")
            {
                R1PDataVisitor visitor = GetDataVisitor(dataSource);
                if (visitor != null)
                {
                    return visitor.ValidateCurRow(expression);
                }
            }
            return false;
        }
        #endregion

        #region IsExportRunTime
        /// <summary>
        /// 是否为导出状态
        /// </summary>
        public bool IsExportRunTime
        {
            get { return isExportRunTime; }
            set { isExportRunTime = value; }
        } 
        #endregion

        #region EXPORTFILETYPE
        public ExportFileType ExportFileType
        {
            get { return exportFileType; }
            set { exportFileType = value; }
        }
        #endregion

        #region GROUPLEVELFIELDNAME
        /// <summary>
        /// 分组级别的字段名称
        /// </summary>
        public String GroupLevelFieldName
        {
            get { return groupLevelFieldName; }
            set { groupLevelFieldName = value; }
        } 
        #endregion
        #region 是否为后台任务

        /// <summary>
        /// 是否为后台任务
        /// </summary>
        public bool IsBackgroundPrintTask
        {
            get { return isBackgroundPrintTask; }
            set { isBackgroundPrintTask = value; }
        }

        #endregion
        #region 系统打印参数

        /// <summary>
        /// 系统打印的参数
        /// </summary>
        internal NotePrintOption Option
        {
            get { return this.notePrintOption; }
        }

        /// <summary>
        ///  自定义资源数据
        /// </summary>
        internal StaticResource StaticRes
        {
            get { return this.notePrintOption == null ? null : this.notePrintOption.StaticResource; }
        }

        /// <summary>
        /// 获取打印追踪信息
        /// </summary>
        internal RuntimeTrackInfo TrackInfo
        {
            get { return this.notePrintOption == null ? null : this.notePrintOption.TrackInfo; }
        }

        #endregion

        #region 是否需要生成目录
        /// <summary>
        /// 是否需要生成目录（自动化任务）
        /// </summary>
        public bool IsGenerateCatalogue
        {
            get { return isGenerateCatalogue; }
            set { isGenerateCatalogue = value; }
        }
        #endregion

        #region 记录打印信息
        /// <summary>
        /// 自动化任务批量打印，打印记录操作
        /// </summary>
        public List<PrintedInfo> PrintedInfoLsit
        {
            get { return printedInfoLsit; }
            set { printedInfoLsit = value; }
        }
        #endregion

        #region 字典缓存
        /// <summary>
        /// 字典缓存
        /// </summary>
        public PrintCacheManager PrintCacheManager
        {
            get { return printCacheManager; }
            set { printCacheManager = value; }
        }

        #endregion



        #region 用户是否已经自定义导出pdf
        /// <summary>
        /// 是否已经自定义导出pdf
        /// </summary>
        public bool UsedCustomExportPDF
        {
            get
            {
                return usedCustomExportPDF;
            }
            set
            {
                usedCustomExportPDF = value;
            }
        }
        #endregion

        /// <summary>
        /// 数据集的数据是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsDataSourceEmpty(String dataSource)
        {
            // The data set id is passed on to the visitor. A data set with no visitor reports
            // false, not empty.
            R1PDataVisitor visitor = GetDataVisitor(dataSource);
            if (visitor != null)
            {
                return visitor.IsDataSourceEmpty(dataSource);
            }
            return false;
        }

        /// <summary>
        /// 默认的运行时数据集信息创建器
        /// </summary>
        private class DefaultRtDsInfoCreator : IRtDsInfoCreator
        {

            /// <summary>
            /// With no runtime model, no dynamic field expressions are registered.
            /// </summary>
            public SystemR1PrintDataSource CreateDsInfo(DataExtend dataExt)
            {
                return this.CreateDsInfo(dataExt, null);
            }

            /// <summary>
            /// Copies the name, grouping, filter, sort fields and group stat type from the data
            /// extend. FillDataSource then adds parameter-driven settings and config-driven dynamic
            /// fields.
            /// </summary>
            public SystemR1PrintDataSource CreateDsInfo(DataExtend dataExt, RuntimeModel runtimeModel)
            {
                SystemR1PrintDataSource dataSource = new SystemR1PrintDataSource();
                dataSource.DataSourceId = dataExt.Name;
                dataSource.GroupBy = dataExt.GroupBy;
                dataSource.GroupFields = dataExt.GroupFields;
                dataSource.GroupExpression = dataExt.GroupFilter;
                dataSource.FilterString = dataExt.FilterString;
                dataSource.setSortFields(R1PrintModelHelper.GetDataSorts(dataExt));
                dataSource.GroupStatType = dataExt.GroupStatType;

                FillDataSource(dataExt, dataSource,runtimeModel);

                return dataSource;
            }

            void FillDataSource(DataExtend dataExtend, R1PrintDataSource dataSource,RuntimeModel runtimeModel)
            {
                // Each parameter of the extend applies itself to the data source, in list order.
                var paramterList = dataExtend.GetParamterList();
                // 填充数据集信息
                if (paramterList != null)
                {
                    foreach (var paramterNew in paramterList)
                    {
                        paramterNew.FillDataSource(dataSource);
                    }
                }
                // ConfigInstance is read here while visitors are being built, so the config may be
                // created before any provider is attached.
                if (runtimeModel != null)
                {
                    RuntimeConfig runtimeConfig = runtimeModel.ConfigInstance;
                    RegistDynamicField(dataSource, runtimeConfig);
                    RegistGroupDynamicField(dataSource, runtimeConfig);
                }
            }
            
            /// <summary>
            /// The config list is flat, in groups of three: data set id, field name, expression.
            /// Only groups whose id matches this data set, ignoring case, are added.
            /// </summary>
            void RegistDynamicField(R1PrintDataSource dataSource, RuntimeConfig runtimeConfig)
            {
                IList<object> dynamicArgObject = RuntimeConfigArgUtil.GetDynamicExpression(runtimeConfig);
                if (dynamicArgObject == null) return;
                int offSet = 0;
                int argSize = dynamicArgObject.Count;
                // The condition needs a whole group left. Example: with 7 items, groups start at 0
                // and 3, and at offset 6 the test 8 < 7 fails, so item 6 is ignored.
                while (offSet + 2 < argSize)
                {

                    //模块数据集id
                    String moduleDataSourceId = ObjectUtils.Object2String(dynamicArgObject[offSet]);
                    //不是配置给当前数据集的字段表达式，需忽略
                    if (!StringUtils.EqualsIgnoreCase(moduleDataSourceId, dataSource.DataSourceId))
                    {
                        offSet += 3;
                        continue;
                    }

                    //动态字段名称
                    String fieldName = ObjectUtils.Object2String(dynamicArgObject[offSet + 1]);
                    //动态字段对应表达式
                    String expression = ObjectUtils.Object2String(dynamicArgObject[offSet + 2]);
                    DynamicFieldExpression dynamicFieldExpression
                        = new DynamicFieldExpression()
                            {
                                DynamicFieldKey = fieldName,
                                Expression = expression
                            };
                    // The list is created only when a matching group exists, so it stays null
                    // otherwise.
                    if (dataSource.DynamicFieldExpressions == null)
                    {
                        dataSource.DynamicFieldExpressions = new List<DynamicFieldExpression>();
                    }
                    dataSource.DynamicFieldExpressions.Add(dynamicFieldExpression);
                    offSet += 3;
                }
            }

            /// <summary>
            /// Works like RegistDynamicField, with groups of four: data set id, field name, group
            /// expression, expression.
            /// </summary>
            void RegistGroupDynamicField(R1PrintDataSource dataSource, RuntimeConfig runtimeConfig)
            {
                IList<object> dynamicArgObject = RuntimeConfigArgUtil.GetGroupDynamicExpressions(runtimeConfig);
                if (dynamicArgObject == null) return;
                int offSet = 0;
                int argSize = dynamicArgObject.Count;
                // Example: with 9 items, groups start at 0 and 4, and at offset 8 the test 11 < 9
                // fails, so the last item is ignored.
                while (offSet + 3 < argSize)
                {

                    //模块数据集id
                    String moduleDataSourceId = ObjectUtils.Object2String(dynamicArgObject[offSet]);
                    //不是配置给当前数据集的字段表达式，需忽略
                    if (!StringUtils.EqualsIgnoreCase(moduleDataSourceId, dataSource.DataSourceId))
                    {
                        offSet += 4;
                        continue;
                    }

                    //动态字段名称
                    String fieldName = ObjectUtils.Object2String(dynamicArgObject[offSet + 1]);
                    //动态字段分组表达式
                    String groupExpression = ObjectUtils.Object2String(dynamicArgObject[offSet + 2]);
                    //动态字段对应表达式
                    String expression = ObjectUtils.Object2String(dynamicArgObject[offSet + 3]);
                    GroupDynamicFieldExpression dynamicFieldExpression
                        = new GroupDynamicFieldExpression()
                        {
                            DynamicFieldKey = fieldName,
                            GroupExpression = groupExpression,
                            Expression = expression
                        };
                    if (dataSource.GroupFieldExpressions == null)
                    {
                        dataSource.GroupFieldExpressions = new List<GroupDynamicFieldExpression>();
                    }
                    dataSource.GroupFieldExpressions.Add(dynamicFieldExpression);
                    offSet += 4;
                }
            }

        }

        /// <summary>
        /// An implementation can be supplied through SetRuntimeDsInfoCreator. GetDataVisitors only
        /// calls the overload that takes the runtime model.
        /// </summary>
        public interface IRtDsInfoCreator
        {
            SystemR1PrintDataSource CreateDsInfo(DataExtend dataExt);

            SystemR1PrintDataSource CreateDsInfo(DataExtend dataExt, RuntimeModel runtimeModel);
        }
    }
}
