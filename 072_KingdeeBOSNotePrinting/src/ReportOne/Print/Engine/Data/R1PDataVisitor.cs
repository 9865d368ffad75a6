/*
 * Wraps the rows of one print data source in a MultiCursorRowSet that is loaded lazily. Setting a
 * provider, a factory or a new parameter value only marks the data as changed, and the next data
 * accessor calls Init to fetch the rows again, either from its own provider or from one reused
 * through the interior factory. Moving with Next pushes the current row into linked visitors. In
 * normal printing, relative visitors get a new parameter value that makes them refetch. In merged
 * printing, associated visitors have their cursors placed on the row with a matching primary key.
 * The caller must register relative and associate links before data is read, and relevancy links
 * are derived from the relative links when a provider is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using Interior = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
	/// <summary>
	/// 套打数据访问者类。
	/// </summary>
    [DebuggerDisplay("{ShowDebugInfo()}")]
	public class R1PDataVisitor
	{
		/// <summary>
		/// 套打数据源。
		/// </summary>
		private SystemR1PrintDataSource _ds;

		/// <summary>
		/// 打印数据提供者。
		/// </summary>
		private AbstractPrintDataProvider _dataProvider;

        /// <summary>
        /// When set, Execute asks it for a reusable provider and for extra data processors. When
        /// null, the visitor's own provider is used and no processors run.
        /// </summary>
        private AbstractInteriorDataProviderFactory _interiorDataProviderFactory;

		/// <summary>
		/// 多游标行集。
		/// </summary>
		private MultiCursorRowSet _multiCursorRowSet;

		/// <summary>
		/// 与我相关的数据访问者。
		/// </summary>
		private ArrayList _relativeDataVisitors;

		/// <summary>
		/// 永远最后
		/// </summary>
        public bool IsStay
        {
            // Next clears this flag every time the cursor advances; any other value comes only
            // from callers.
            get { return _isStay; }
            set { _isStay = value; }
        }

		/// <summary>
		/// 数据是否改变
		/// </summary>
		private Boolean _isDataChanged;

		/// <summary>
		/// While true, the next data access refetches through Init. The public setter lets callers
		/// force a reload or suppress one.
		/// </summary>
		public Boolean IsDataChanged
		{
			get { return _isDataChanged; }
			set { _isDataChanged = value; }
		}

		/// <summary>
		/// Created lazily, so AddRelativeDataVisitor and Contains never see null.
		/// NotifyRelativeData reads the backing field directly, so it skips notification when no
		/// list was ever created.
		/// </summary>
		public ArrayList RelativeDataVisitors
		{
			get
			{
				if (this._relativeDataVisitors == null)
				{
					this._relativeDataVisitors = new ArrayList();
				}
				return this._relativeDataVisitors;
			}

			set { _relativeDataVisitors = value; }
		}

        private ArrayList _assosiateDataVistors;
        /// <summary>
        /// Same lazy list, used only in merged printing. NotifyAssociateData and SpecialExecute
        /// walk it to move cursors by primary key instead of pushing parameter values.
        /// </summary>
        public ArrayList AssosiateDataVistors
		{
			get
			{
				if (this._assosiateDataVistors == null)
				{
					this._assosiateDataVistors = new ArrayList();
				}
				return this._assosiateDataVistors;
			}

			set { _assosiateDataVistors = value; }
		}

		/// <summary>
		/// A value assigned here is replaced by fresh rows the next time Init runs with
		/// IsDataChanged true.
		/// </summary>
		public MultiCursorRowSet DataVisitorMultiCursorRowSet
        {
            get { return _multiCursorRowSet; }
            set { _multiCursorRowSet = value; }
        }		

        private bool _isStay;

        #region 套打打印相关联动打印关系新结构

        /// <summary>
        /// Holds sub-head visitors of a head-entity source. LoadDataVisitorExtendInfo fills it
        /// once, and UpdateRelevancyDataVisitors moves their cursors to the head's current key.
        /// </summary>
        private List<R1PDataVisitor> _relevancyDataVisitors;
        public List<R1PDataVisitor> RelevancyDataVisitors 
        {
            get => _relevancyDataVisitors;
            private set => _relevancyDataVisitors = value; 
        }

        /// <summary>
        /// Used only by Create. It leaves the data source, the provider and the factory null.
        /// </summary>
        private R1PDataVisitor()
        {           
            RelevancyDataVisitors = new List<R1PDataVisitor>();
        }

        /// <summary>
        /// Starts with the data marked as changed, so the first access fetches. SetDataProvider
        /// must come before any data access, because Init reads the provider's IsMergedPrint.
        /// </summary>
        public R1PDataVisitor(SystemR1PrintDataSource ds)
		{
            _ds = ds;
			_isDataChanged = true;
            RelevancyDataVisitors = new List<R1PDataVisitor>();
		}

		/// <summary>
		/// Builds a visitor over rows that are already loaded. The flag is false, so Init never
		/// fetches, and no data source or provider is attached.
		/// </summary>
		public static R1PDataVisitor Create(DynamicObjectCollection rowSet, IList datas)
		{
			R1PDataVisitor rdv = new R1PDataVisitor();
			rdv._multiCursorRowSet = new MultiCursorRowSet(rowSet, datas);
			rdv._isDataChanged = false;

			return rdv;
		}

		/// <summary>
		/// Forces a refetch on the next access and keeps the current provider and factory.
		/// </summary>
		public void ReInitialize()
		{
			_isDataChanged = true;
		}

		#endregion

		/// <summary>
		/// Relative visitors must be added before this call. LoadDataVisitorExtendInfo returns
		/// early when that list is empty, and it runs only once, because it stops as soon as
		/// RelevancyDataVisitors has entries.
		/// </summary>
		public void SetDataProvider(AbstractPrintDataProvider dataProvider)
		{
			_dataProvider = dataProvider;
			_isDataChanged = true;

            LoadDataVisitorExtendInfo();
		}

        public void SetInteriorImpl(AbstractInteriorDataProviderFactory dataProviderFactory)
        {
            _interiorDataProviderFactory = dataProviderFactory;
            _isDataChanged = true;
        }

		/// <summary>
		/// 取得DataProvider。
		/// 数据访问者从_ds中可以取得数据条件。
		/// </summary>
		/// <returns></returns>
		public AbstractPrintDataProvider GetDataProvider()
		{
			return _dataProvider;
		}

        public AbstractInteriorDataProviderFactory GetInteriorImpl()
        {
            return _interiorDataProviderFactory;
        }

        public SystemR1PrintDataSource GetSystemR1PrintDataSource()
        {
            return _ds;
        }

        /// <summary>
		/// 如果当前数据发生了改变，则需要执行，如果没有，则不需要执行。
		/// 如果存在父数据访问者，利用当前数据集游标找到父数据集中对应的行。
		/// 缺点：只能访问到与当前数据相关的数据，遍历所有数据是无法访问到的。
		/// 如果有这种需求，则需要新建一个新的父数据访问者。
		/// 执行步骤：
		/// 1. 执行_dataProvider的GetData()方法取得数据集。
		/// 2. 针对自己的数据集构建游标，设置当前游标的位置,得到新的数据集，主要是公式字段部分
		/// </summary>
		/// <returns></returns>
		private bool Init()
		{
			// Returns true only when rows were fetched, and SecondSpring uses that result. The
			// flag is cleared before Execute, so accessors reached again during notification do
			// not start a second fetch. If Execute throws, the flag stays cleared and later
			// accesses do not retry.
			if( _isDataChanged )
			{
				_isDataChanged = false;
				Execute();

				// After a fresh load in merged printing, associated visitors are aligned to this
				// visitor's new cursor at once, without waiting for a Next.
				if( _dataProvider.IsMergedPrint ) //合并的情况下
				{
					NotifyAssociateData();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Fetches rows, runs the factory's processors, replaces the row set, attaches permission
		/// data, and then applies the sub-head cursor adjustment in SpecialExecute.
		/// </summary>
		private void Execute()
		{
			//数据源复用
            AbstractPrintDataProvider dataProvider = null;
            // The factory may hand back a provider that can be reused for this data source. When
            // it gives null, the visitor's own provider is used.
            if (_interiorDataProviderFactory != null) {
                dataProvider = _interiorDataProviderFactory.GetUsableDataProvider(_ds, _dataProvider);
            }
			if (dataProvider == null) {
				dataProvider = _dataProvider;
			}

			if( dataProvider != null)
			{
                var logBuilder = new StringBuilder("DataProvider execute. ");
                logBuilder.Append(_ds.GetLogString());
                AbstractPrintDataProvider.DataProviderResult result;
                // KDNotePrintRuntimeException passes through unchanged. Any other exception is
                // logged with its stack trace and rethrown as an Exception that carries the same
                // text and the original as its inner exception.
                try { 
                    result = dataProvider.GetData(_ds);
                }
                catch(KDNotePrintRuntimeException) {throw;}
                catch (Exception e)
                {
                    var err = string.Format("{0}\nStackTrace：\n{1}",
                        string.Concat("R1Print get data from DataProvider error：", e.Message),
                        ExceptionUtils.GetExceptionStackTrace(e));
                    Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", SubSystemType.BOS),err,e);
                    throw new Exception(err, e);                    
                }
			    // 复用数据处理，逻辑复用在最下层，保证权限、公式、合并字段等处理逻辑正确
                if (_interiorDataProviderFactory != null) {
                    // The special processor runs before the general one, and each replaces
                    // AfterFormatData only if it finishes without an exception.
                    var spDataProcessor = _interiorDataProviderFactory.GetSpecialDataProcessor(_ds);
                    result.AfterFormatData = Process(result.AfterFormatData, spDataProcessor);

                    var dataProcessor = _interiorDataProviderFactory.GetDataProcessor(_ds);
                    result.AfterFormatData = Process(result.AfterFormatData, dataProcessor);
                }

                // A new row set replaces the old one, so any earlier cursor position is lost.
                // Permission data comes from the provider that actually fetched the rows.
                _multiCursorRowSet = new MultiCursorRowSet(result);
				dataProvider.SetPermissionPara(_multiCursorRowSet);
				
				// 特殊处理
				SpecialExecute();
			}
		}

        /// <summary>
        /// Returns the input unchanged when the processor is null or throws; otherwise it returns
        /// the processor's result.
        /// </summary>
        private DynamicObjectCollection Process(DynamicObjectCollection rowSet, AbstractDataProcessor dp) {
            if(dp != null) {
                try {
                    rowSet = dp.process(rowSet,_ds);
                }
                catch(Exception) {
                    // 数据处理失败时忽略，沿用处理前的数据
                }
            }
            return rowSet;
        }

		#region What's this !!

		/// <summary>
		/// 将数据访问者添加到最后。
		/// </summary>
		/// <param name="relativeData"></param>
		public void AddRelativeDataVisitor(R1PDataVisitor relativeData)
		{
			// ArrayList.Contains uses Equals, which this class does not override, so only the same
			// instance counts as a duplicate.
			if (!this.RelativeDataVisitors.Contains(relativeData))
			{
				this.RelativeDataVisitors.Add(relativeData);
			}
		}

		/// <summary>
		/// 将数据访问者添加到最后，供模板合并后的数据访问者使用。
		/// </summary>
		/// <param name="assiciateData"></param>
		public void AddAssociateDataVisitor(R1PDataVisitor assiciateData)
		{
			if (!this.AssosiateDataVistors.Contains(assiciateData))
			{
				this.AssosiateDataVistors.Add(assiciateData);
			}
		}

		#endregion

		/// <summary>
		/// 通知关联的数据访问者，重新设置参数的值。
		/// </summary>
		private void NotifyRelativeData()
		{
			// Iterates over a snapshot, last-added visitor first. Each UpdateParameters call can
			// cascade into further notifications, and those cannot disturb this loop.
			if (_relativeDataVisitors != null)
			{
				object[] arr = this._relativeDataVisitors.ToArray();
				for (int i = arr.Length - 1; i >= 0; i--)
				{
					((R1PDataVisitor) arr[i]).UpdateParameters(this);
				}
			}
		}

		/// <summary>
		/// 通知关联的数据访问者，重新设置参数的值。
		/// 合并套打时使用。
		/// </summary>
		private void NotifyAssociateData()
		{
            // Providers that are not QureyDataProvider count as EntityLevel. SubEntityLevel
            // notifies only relative visitors, EntityLevel notifies relative and associated
            // visitors, and any other level notifies only associated visitors.
            var dataSourceLevel = this._dataProvider is QureyDataProvider ? (this._dataProvider as QureyDataProvider).GetDataSourceLevel(this._ds) : DataSourceLevel.EntityLevel;
            if (dataSourceLevel == DataSourceLevel.SubEntityLevel)
            {
                NotifyRelativeData();
            } 
            else 
            {
                if (dataSourceLevel == DataSourceLevel.EntityLevel)
                {
                    NotifyRelativeData();
                }
                if (_assosiateDataVistors != null)
                {
                    object[] arr = this._assosiateDataVistors.ToArray();
                    for (int i = arr.Length - 1; i >= 0; i--)
                    {
                        this.UpdateMasterParameters((R1PDataVisitor)arr[i]);
                    }
                }
            }
		}

        /// <summary>
        /// 供模板合并后的数据访问者使用
        /// </summary>
        /// <param name="masterData"></param>
        private void UpdateMasterParameters(R1PDataVisitor masterData)
        {
            // Called on the moving visitor with an associated visitor as the argument. At row
            // index 0 nothing moves, including relevancy visitors.
            if (this._multiCursorRowSet.CurrentCursor.RowIndex == 0) return;

            // The parameter must be a SystemR1PrintDataParameter. Only the associate whose
            // DataSourceId equals AssociatedSourceId is repositioned.
            var param = (SystemR1PrintDataParameter)this._ds.GetAssociateParameter();

            if (masterData._ds.DataSourceId != param.AssociatedSourceId) return;

            if (masterData.IsBOF())
            {
                
            }
            else
            {
                object obj;
                string pkName = null;
                var masterDsEntity = this._dataProvider is QureyDataProvider ? (this._dataProvider as QureyDataProvider).GetDataSourceEntity(masterData._ds) : null;
                if(masterDsEntity != null) pkName = masterDsEntity.EntryPkFieldName;
                // When the entity lookup gives no key name, "FBillHead" uses "FID" and every other
                // source uses "FENTRYID".
                if(pkName == null) pkName = masterData._ds.DataSourceId == "FBillHead" ? "FID" : "FENTRYID";

                // At index -1 the key is read from the next row instead of the current one. A null
                // key sends the associate's cursor to the end.
                if (this._multiCursorRowSet.CurrentCursor.RowIndex == -1)
                {                    
                    obj = this._multiCursorRowSet.GetFieldNextData(pkName);
                }
                else
                {                    
                    obj = this._multiCursorRowSet.GetFieldData(pkName);                    

                }
                if(obj != null)
                    masterData._multiCursorRowSet.SetCurrorIndex(obj.ToString(),pkName);
                else
                    masterData._multiCursorRowSet.SetEndCurrorIndex();
            }            

            // Once the associate is positioned, its sub-head relevancy visitors follow its key.
            UpdateRelevancyDataVisitors(masterData);
        }

		/// <summary>
		/// Update parameter.
		/// 如果关联的数据集为BOF，那么，将其数据集Value设置为null。
		/// </summary>
		/// <param name="masterData"></param>
		private void UpdateParameters(R1PDataVisitor masterData)
		{
			// Called on a dependent visitor with the visitor that just moved. The master's value
			// for the associated field becomes this visitor's parameter value.
			var param = (SystemR1PrintDataParameter)this._ds.GetAssociateParameter();

			if (masterData._ds.DataSourceId != param.AssociatedSourceId) return;
			
			object obj = null;

			// At BOF the value comes from GetPropheticRowFieldData; otherwise it comes from the
			// current row.
			if (masterData.IsBOF())
			{
                // Field id resolution works like this. With AssociatedSourceId "FEntity", the id
                // "FEntity_FQty" becomes "FQty". With a different prefix, "FHead_FNo" becomes the
                // text after the first underscore, "FNo". An id with no underscore is used as it
                // is.
                if (param.AssociatedFieldId.Contains('_'))
                {
                    if (!string.IsNullOrWhiteSpace(param.AssociatedSourceId) && 
                        !string.IsNullOrWhiteSpace(param.AssociatedFieldId) && 
                        param.AssociatedFieldId.IndexOf(param.AssociatedSourceId + "_") != -1)
                    {
                        //subentity entry compatible
                        string entryFldName = param.AssociatedFieldId.Replace(param.AssociatedSourceId + "_", "");
                        obj = masterData.GetPropheticRowFieldData(entryFldName);
                    }
                    else
                    {
                        obj = masterData.GetPropheticRowFieldData(param.AssociatedFieldId.Split('_')[1]);
                    }
                }
                else
                {
                    obj = masterData.GetPropheticRowFieldData(param.AssociatedFieldId);
                }
			}
			else
			{
                if (param.AssociatedFieldId.Contains('_'))
                {
                    if (!string.IsNullOrWhiteSpace(param.AssociatedSourceId) && 
                        !string.IsNullOrWhiteSpace(param.AssociatedFieldId) && 
                        param.AssociatedFieldId.IndexOf(param.AssociatedSourceId + "_") != -1)
                    {
                        //subentity entry compatible
                        string entryFldName = param.AssociatedFieldId.Replace(param.AssociatedSourceId + "_", "");
                        obj = masterData.GetFieldData(entryFldName);
                    }
                    else
                    {
                        obj = masterData.GetFieldData(param.AssociatedFieldId.Split('_')[1]);
                    }
                }
                else
                {
                    obj = masterData.GetFieldData(param.AssociatedFieldId);
                }
			}
			// When both values are null or the values are equal, nothing happens. That stops the
			// cascade, so dependents refetch only when the key actually changes.
			if ((null==obj && null==param.Value) || (null!=obj && null!=param.Value && obj.Equals(param.Value)))
			{
				return; 
			}
			
			param.Value = obj;
			
			// Marks this visitor for refetch with the new parameter value, then pushes the change
			// on to its own relative visitors, so master-detail chains update level by level.
			_isDataChanged = true;
			NotifyRelativeData();
		}
        
        /// <summary>
        /// 联动打印,relevancyVisitor数据移动
        /// </summary>
        /// <param name="masterData"></param>
        private void UpdateRelevancyDataVisitors(R1PDataVisitor masterData) 
        {
            // Acts only when this source is not a sub-head, the master is a head entity, and the
            // master has relevancy visitors. Each of them moves to the row with the master's
            // current key, or to the end when that key is null.
            if(this._ds == null) return;
            if (masterData == null || masterData._ds == null) return;

            var bizInfo = GetBusinessInfo();
            if (bizInfo == null) return;

            var fromEntity = bizInfo.GetEntity(this._ds.DataSourceId);
            if (fromEntity == null) return;
            if (fromEntity is SubHeadEntity) return;

            var toEntity = bizInfo.GetEntity(masterData._ds.DataSourceId);
            if (toEntity == null) return;
            if (! (toEntity is HeadEntity)) return;

            if (ListUtils.IsEmpty(masterData.RelevancyDataVisitors)) return;

            var pkName = toEntity.EntryPkFieldName;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkName)) return;
            object objPkValue = masterData.DataVisitorMultiCursorRowSet.GetFieldData(pkName);

            foreach (var relativeDataVistor in masterData.RelevancyDataVisitors)
            {
                if (relativeDataVistor == null || relativeDataVistor.DataVisitorMultiCursorRowSet == null) continue;
                if (objPkValue != null)
                    relativeDataVistor.DataVisitorMultiCursorRowSet.SetCurrorIndex(ObjectUtils.GetString(objPkValue), pkName);
                else
                    relativeDataVistor.DataVisitorMultiCursorRowSet.SetEndCurrorIndex();
            }
        }

		/// <summary>
		/// The accessors below call Init first, so any pending refetch happens before the row set
		/// is read.
		/// </summary>
		public Type GetFieldType(string field)
		{
			Init();
			return _multiCursorRowSet.GetFieldType(field);
		}
		public int GetRowsCount() 
		{ 
			Init();
			return _multiCursorRowSet.CacheRows.Count;
		}
		public Hashtable GetFieldMapping() 
		{ 
			Init();
			return _multiCursorRowSet.FieldIndexMapping;
		}
		public bool IsBOF() 
		{ 
			Init();
			return _multiCursorRowSet.IsBOF();
		}
		public bool IsEOF() 
		{ 
			Init();
			return _multiCursorRowSet.IsEOF();
		}
		public bool HasNext() 
		{ 
			Init();
			return _multiCursorRowSet.HasNext(); 
		}
		/// <summary>
		/// Throws at EOF. Otherwise it advances the cursor and propagates: by key to associates in
		/// merged printing, or by parameter value to relative visitors otherwise.
		/// </summary>
		public bool Next() 
		{ 
			Init();
			if (!_multiCursorRowSet.IsEOF()) 
			{ 
				_isStay = false;
				_multiCursorRowSet.Next();
				
				if(_dataProvider.IsMergedPrint) //合并的情况下
				{
					NotifyAssociateData();
				}
				else
				{
					NotifyRelativeData();
				}
				
				return true; 
			} 
			else 
			{ 
				throw new Exception("Can not next when data set isEOF.");
			}
		}

		public object GetFieldData(string field)
		{
			Init();
			// Dots in field names are mapped to underscores before lookup, so "FEntity.FQty" is
			// read as "FEntity_FQty".
			return _multiCursorRowSet.GetFieldData(field.Replace(".", "_"));
		}

        internal object GetOriginalFieldData(string field, int rowDiff)
        {
            Init();
            return _multiCursorRowSet.GetOriginalFieldData(field.Replace(".", "_"), rowDiff);
        }

		public object GetFieldNextData(string field)
		{
			Init();
			return _multiCursorRowSet.GetFieldNextData(field.Replace(".", "_"));
		}	
        
        public object GetMergedFieldData(string field)
		{
            Init();
			return _multiCursorRowSet.GetMergedFieldData(field.Replace(".", "_"));
		}

        internal object GetMergedFieldDataByGetField(string field)
        {
            Init();
            return _multiCursorRowSet.GetRealMergedFieldData(field.Replace(".", "_"));
        }        

		public object GetPropheticRowFieldData(string field)
		{
			Init();
			return _multiCursorRowSet.GetPropheticRowFieldData(field.Replace(".", "_"));
		}

		public object GetPreviousRowFieldData(string field)
		{
			Init();
			return _multiCursorRowSet.GetPreviousRowFieldData(field.Replace(".", "_"));
		}

		/// <summary>
		/// Does not call Init, so it reads the cursor as it stands. The row set must already exist,
		/// either from an earlier access or from Create.
		/// </summary>
		public int GetCurrentPositon()
		{
			return _multiCursorRowSet.CurrentCursor.RowIndex;
		}

		/// <summary>
		/// After a fresh load nothing more is needed. Otherwise the existing row set is asked to
		/// recompute, as the comment below explains.
		/// </summary>
		public void SecondSpring()
		{
            if (!Init())
            {
                // 因为_dataSet内含有公式字段，并且公式字段取值依赖于isInMainData，
                // 而_dataSet是Copy出来的，在该数据集内修改isInMainData值并不能保证其可以被反应出来，
                // 所以，当“满页（Enough）”且下页有数据时，重新计算一次。
                // 隔行打印同理。
                _multiCursorRowSet.SecondSpring();
            }
		}

		public DataTable GetCurrentRowData()
		{
			Init();
			return _multiCursorRowSet.GetCurrentRowData();
		}

		#region Filter 对于隔行打印的数据过滤。

		internal bool ValidateCurRow(string filterExpression)
		{
			Init();
			return _multiCursorRowSet.ValidateCurRow(filterExpression);
		}

		/// <summary>
		/// Returns false when the cursor did not end up at the requested index.
		/// </summary>
		internal bool MoveCursor(int cursorIndex)
		{
			Init();
			_multiCursorRowSet.SetCursorIndex(cursorIndex);

			return _multiCursorRowSet.CurrentCursor.RowIndex == cursorIndex;
		}

		#endregion

		internal bool HasPermission(string field)
		{
			Init();
			return _multiCursorRowSet.HasPermission(field);
		}
		internal bool HasWorkflowPermission(string field)
		{
			Init();
			return _multiCursorRowSet.HasWorkflowPermission(field);
		}

		#region DataBinder

		/// <summary>
		/// 验证指定的数据源数据集合是否为空。
		/// 说明：系统提供的查询布局中，使用TableIsNull()系统函数进行判断时，使用的是右外连接。
		//  所以，如果关联的子表为空，那么也会查出一条记录，所以，需要在这里进行特殊处理。
		/// 对系统中使用右外连接的查询语句进行特殊处理。
		/// </summary>
		/// <param name="dataSource"></param>
		/// <returns></returns>
		internal bool IsDataSourceEmpty(string dataSource)
		{
			// Returns true when there are no rows, or when the single row has a blank or "0"
			// primary key, which is the placeholder row from an outer join. An unknown entity, a
			// missing key, a key absent from the mapping, or more than one row gives false. Any
			// exception is logged and also gives false.
			Init();

			try
			{
				if (this._multiCursorRowSet.Data == null || this._multiCursorRowSet.Data.Count == 0)
					return true;

				BusinessInfo bizInfo = GetBusinessInfo();
				Entity dsEntity = bizInfo.GetEntity(dataSource);
				if (dsEntity == null) return false;

				string pkKey = dsEntity.EntryPkFieldName;
				if (string.IsNullOrWhiteSpace(pkKey)) return false;

				int pkIdx = -1;
				// FieldIndexMapping is looked up with upper-case keys, so the key name is
				// upper-cased before the lookup.
				var idx = this._multiCursorRowSet.FieldIndexMapping[pkKey.ToUpperInvariant()];
				if (idx != null)
				{
					pkIdx = (int)idx;
				}
				if (pkIdx < 0) return false;

				if (this._multiCursorRowSet.Data.Count > 1) return false;// this._multiCursorRowSet.Data中应该只有一条记录
				Kingdee.BOS.Orm.DataEntity.DynamicObject ddo = this._multiCursorRowSet.Data[0];

				var value = ObjectUtils.GetString(ddo[pkIdx]);
				if (string.IsNullOrWhiteSpace(value) || "0".Equals(value))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				LoggerWithContext.Error(GetContext(), "BOS", "R1PDataVisitor.IsDataSourceEmpty Error", ex);
				return false;
			}
        }

        #endregion

		#region SpecialExecute

		/// <summary>
		/// 目前的特殊处理为单据体，单据头数据是一对多的情况下控制主键的行次
		/// </summary>
		private void SpecialExecute()
		{
			// Runs only for a sub-head source that has associated visitors, and never in
			// economize-page mode. For each head-entity associate past row 0, this cursor is
			// placed on the row with that head's key and then set one row earlier. For example, a
			// match at row 5 gives 4, and -1 stays -1.
			if (_dataProvider == null) return;
			if (_ds == null) return;
			if (DataVisitorMultiCursorRowSet == null) return;
            if (AssosiateDataVistors == null || AssosiateDataVistors.Count == 0) return;

            BusinessInfo bizInfo = GetBusinessInfo();
			if (bizInfo == null) return;

			Entity fromEntity = bizInfo.GetEntity(_ds.DataSourceId);
			if (fromEntity == null) return;
			if (!(fromEntity is SubHeadEntity)) return;
			if (_dataProvider.IsEconomizePage) return; //省纸下当前位置不需要加1

            foreach (R1PDataVisitor childDataVisitor in AssosiateDataVistors)
            {
                if (childDataVisitor == null || childDataVisitor._ds == null || childDataVisitor.DataVisitorMultiCursorRowSet == null) continue;

                int fromRowIndex = childDataVisitor.DataVisitorMultiCursorRowSet.CurrentCursor.RowIndex;
                if (fromRowIndex == -1 || fromRowIndex == 0) continue;

                Entity toEntity = bizInfo.GetEntity(childDataVisitor._ds.DataSourceId);
                if (toEntity == null) continue;
                if (!(toEntity is HeadEntity)) continue;

                string pkName = toEntity.EntryPkFieldName;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkName)) continue;

                object objPkValue = childDataVisitor.DataVisitorMultiCursorRowSet.GetFieldData(pkName);
                if (objPkValue == null) continue;

                DataVisitorMultiCursorRowSet.SetCurrorIndex(ObjectUtils.GetString(objPkValue), pkName);
                int toRowIndex = DataVisitorMultiCursorRowSet.CurrentCursor.RowIndex;
                toRowIndex = toRowIndex == -1 ? -1 : toRowIndex - 1;
                DataVisitorMultiCursorRowSet.SetCursorIndex(toRowIndex);
            }
		}

		#endregion

		#region 对象传值

		/// <summary>
		/// Returns null unless the provider is a BaseDataProvider. Most callers treat null as a
		/// reason to skip their work.
		/// </summary>
		private BusinessInfo GetBusinessInfo()
		{
			BusinessInfo bizInfo = null;
			if (this._dataProvider != null)
			{
				var provider = this._dataProvider as BaseDataProvider;
				if (provider != null)
				{
					bizInfo = provider.BusinessInfo;
				}
			}

			return bizInfo;
		}

		/// <summary>
		/// Follows the same rule as GetBusinessInfo. The context is used here only for error
		/// logging.
		/// </summary>
		private Context GetContext()
		{
			Context ctx = null;
			if (this._dataProvider != null)
			{
				var provider = this._dataProvider as BaseDataProvider;
				if (provider != null)
				{
					ctx = provider.Context;
				}
			}
			return ctx;
		}

		#endregion

		#region 记录数据访问者实例之间的关系

		/// <summary>
		/// Acts only for a head-entity source. It copies those relative visitors whose source is a
		/// SubHeadEntity into RelevancyDataVisitors.
		/// </summary>
		private void LoadDataVisitorExtendInfo()
		{
			if (!ListUtils.IsEmpty(RelevancyDataVisitors)) return;
			if (RelativeDataVisitors == null || RelativeDataVisitors.Count == 0) return;
			if (_dataProvider == null) return;
			if (_ds == null) return;

            BusinessInfo bizInfo = GetBusinessInfo();
			if (bizInfo == null) return;

            Entity fromEntity = bizInfo.GetEntity(_ds.DataSourceId);
			if (fromEntity == null) return;

			if (!(fromEntity is HeadEntity)) return;
			
			foreach(R1PDataVisitor childEntity in RelativeDataVisitors)
			{
				if (childEntity == null || childEntity._ds == null) continue;

				Entity toEntity = bizInfo.GetEntity(childEntity._ds.DataSourceId);
				if (toEntity == null) continue;

				if (toEntity is SubHeadEntity)
				{
					RelevancyDataVisitors.Add(childEntity);
				}
			}
        }
        /// <summary>
        /// Feeds DebuggerDisplay, showing "ds:" followed by the DataSourceId, or "ds:null".
        /// </summary>
        private string ShowDebugInfo() {
            var infoBuilder = new StringBuilder(64);
            infoBuilder.AppendFormat("ds:{0}", _ds == null ? "null" : _ds.DataSourceId);
            return infoBuilder.ToString();
        }
		#endregion
    }
}
