/*
 * Caches data for one print run: base-data records in a per-form LRU cache, whole bills and bill
 * sub-objects in unbounded dictionaries, form metadata per form id, and flex-type names loaded
 * once. Single and batch loads share the same per-form LRU cache. That cache is created lazily
 * with a capacity of 500 unless a data provider's runtime config gives another value. Each load
 * checks its cache first and queries through BusinessDataServiceHelper only on a miss, then stores
 * the result, so repeated keys in one print skip the database.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
	/// <summary>
	/// 打印包级别
	/// 管理打印数据，提供给BillDataSource
	/// </summary>

	internal class DataCacheManager
	{
		private Context QueryContext;

		private readonly AbstractPrintDataProvider DataProvider;

		/// <summary>
		/// 默认容量
		/// </summary>
		private int? lruCacheCapacity = null;

		/// <summary>
		/// 用于缓存公共数据，如基础资料查询，与单据大数据量无关.
		/// 外部key：formId
		/// 内部key：pkId
		/// </summary>
		private ConcurrentDictionary<string, NLruCache<object, DynamicObject>> dataCache;

		/// <summary>
		/// 单据数据缓存
		/// 外部key：formId
		/// 内部key：单据ID
		/// </summary>
		private readonly ConcurrentDictionary<string, ConcurrentDictionary<object, DynamicObject>> billDataCache;

		/// <summary>
		/// Bill sub-object cache keyed by bill id alone, with no form id level, so the first
		/// sub-business info loaded for an id decides what later calls for that id return.
		/// </summary>
		private readonly ConcurrentDictionary<object, DynamicObject> specFieldDataCache;

		/// <summary>
		/// 弹性域名称缓存
		/// </summary>
		private Dictionary<string, LocaleValue> flexTypeNameCache;

		private Func<DataCacheManager, string, Kingdee.BOS.Core.Metadata.FormMetadata> GetMeta = (cache, formId) => cache.LoadMetadataUsePlatormCache(formId);

		private Func<DataCacheManager, string, Kingdee.BOS.Core.Metadata.FormMetadata> GetMeta2 = (cache, formId) => cache.LoadMetadateUseLocalCache(formId);

		private Stopwatch MetaDataLoadWatcher = new Stopwatch();

		private readonly ConcurrentDictionary<string, Kingdee.BOS.Core.Metadata.FormMetadata> MetaDataCache = new ConcurrentDictionary<string, Core.Metadata.FormMetadata>();

		internal DataCacheManager(Context ctx)

		{
			this.QueryContext = ctx;
			this.dataCache = new ConcurrentDictionary<string, NLruCache<object, DynamicObject>>();
			this.billDataCache = new ConcurrentDictionary<string, ConcurrentDictionary<object, DynamicObject>>();
			this.specFieldDataCache = new ConcurrentDictionary<object, DynamicObject>();
		}

		/// <summary>
		/// 加载动态数据
		/// </summary>
		/// <param name="pkId"></param>
		/// <param name="businessInfo"></param>
		/// <returns></returns>
		internal DynamicObject LoadData(object pkId, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo)
		{
			if (pkId == null || businessInfo == null)
				return null;
			var formId = businessInfo.GetForm().Id;
			// The object type is passed as a method group, so it is only built when the record is
			// not already cached.
			return LoadData(pkId, formId, businessInfo.GetDynamicObjectType);
		}

		internal DynamicObject LoadData(object pkId, string formId)
		{
			if (pkId == null || formId == null)
				return null;
			return LoadData(pkId, formId, () => GetObjectTypeByFormId(formId));
		}

		/// <summary>
		/// 缓存的容量
		/// </summary>
		private int LruCacheCapacity
		{
			get
			{

				// Capacity is resolved once on first use and reused afterwards; it is 500 unless a
				// data provider with a config instance supplies a value from runtime config.
				if (!this.lruCacheCapacity.HasValue)
				{
					// 若全局缓存没有值，则从请求的配置中读取，并且重新赋值
					this.lruCacheCapacity = 500;

					if (this.DataProvider != null
						&& this.DataProvider.ConfigInstance != null)
					{
						this.lruCacheCapacity = NotePrinting.Framework.Config.RuntimeConfigArgUtil.GetLruCacheCapacity(this.DataProvider.ConfigInstance);
					}
				}

				return this.lruCacheCapacity.Value;
			}
		}

		private DynamicObjectType GetObjectTypeByFormId(string formId)
		{
			var metadata = LoadMetadata(formId);
			if (metadata == null)
				return null;

			return metadata.BusinessInfo.GetDynamicObjectType();
		}

		private Func<string, NLruCache<object, DynamicObject>> GetCreateCacheFunc()
		{
			return (k) => new NLruCache<object, DynamicObject>(k, LruCacheCapacity);
		}

		private DynamicObject LoadData(object pkId, string formId, Func<DynamicObjectType> getObjectType)
		{
			//若缓存中无值或值为空，则会通过从DB中读取并赋值在缓存中。
			var cache = dataCache.GetOrAdd(formId, GetCreateCacheFunc());
			DynamicObject dyObj;
			// A hit returns the cached value as is, which may be null if an earlier load found
			// nothing.
			if (cache.Get(pkId, out dyObj))
			{
				return dyObj;
			}
			// On a miss the type is resolved lazily; if it cannot be found, dyObj stays null and
			// that null is what gets cached for the key.
			var objectType = getObjectType.Invoke();
			if (objectType != null)
			{
				dyObj = BusinessDataServiceHelper.LoadSingle(this.QueryContext, pkId, objectType, null);

			}
			cache.Put(pkId, dyObj);
			return dyObj;
		}

		/// <summary>
		/// Prefetches base-data records into the form's LRU cache with one query. ReLargeCapacity
		/// is given 3/5 of the requested count (10 ids give 6, by integer division). Uncached ids
		/// are then gathered until the cache would be full.
		/// </summary>
		internal void LoadDataBatch(List<object> pkIds, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo)
		{
			if (pkIds == null || pkIds.Count <= 0 || businessInfo == null)
				return;
			var formId = businessInfo.GetForm().Id;
			//若缓存中无值或值为空，则会通过从DB中读取并赋值在缓存中。
			var cache = dataCache.GetOrAdd(formId, GetCreateCacheFunc());

			//调低利用率 - 为批量加载保留内存
			//因为批量加载已经有process的过滤
			cache.ReLargeCapacity(pkIds.Count * 3 / 5);

			//计算还能装载的数量【若多个要打印出来重复，可能实际数量小于计算出来的】
			var realNumber = 0;
			var wantToLoad = new HashSet<object>();
			DynamicObject dyObj = null;
			foreach (var pkId in pkIds)
			{
				// Null ids and ids already cached are skipped; the HashSet drops repeats, so a
				// duplicate id counts once toward realNumber.
				if (pkId == null)
				{ continue; }
				dyObj = null;
				if (cache.Get(pkId, out dyObj))
				{
					continue;
				}
				if (wantToLoad.Add(pkId))
				{
					realNumber++;
					// Stops once new ids plus cached entries reach capacity: with capacity 500 and
					// size 497, the third new id gives 3 + 497 = 500, stays in the set, and the
					// loop ends, leaving later ids to single loads.
					if (realNumber + cache.Size >= cache.Capacity)
					{
						break;
					}
				}
			}

			if (realNumber <= 0) return;

			var values = BusinessDataServiceHelper.Load(this.QueryContext, wantToLoad.ToArray(), businessInfo.GetDynamicObjectType());
			// Loaded rows are matched back to requested ids by their Id property; ids with no row
			// are cached as null so they are not queried again.
			Dictionary<object, DynamicObject> dict = values.ToDictionary((x) => x["Id"]);
			foreach (var pkId in wantToLoad)
			{
				if (dict.ContainsKey(pkId))
					cache.Put(pkId, dict[pkId]);
				else
					cache.Put(pkId, null);
			}
		}

		/// <summary>
		/// Loads a whole bill by id and caches it per form id; businessInfo and billId must be
		/// non-null here.
		/// </summary>
		internal DynamicObject LoadBillData(object billId, Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo)
		{
			var formId = businessInfo.GetForm().Id;
			if (billDataCache.ContainsKey(formId) && billDataCache[formId].ContainsKey(billId))
				return billDataCache[formId][billId];
			if (!billDataCache.ContainsKey(formId))
				billDataCache[formId] = new ConcurrentDictionary<object, DynamicObject>();
			var data = BusinessDataServiceHelper.LoadSingle(this.QueryContext, billId, businessInfo, null);
			billDataCache[formId][billId] = data;
			return data;
		}

		/// <summary>
		/// The delegate is invoked on every call, even when the result then comes from the cache.
		/// </summary>
		internal DynamicObject LoadBillSubBusinessData(object billId, Func<Kingdee.BOS.Core.Metadata.BusinessInfo> getSubBusinessInfo)
		{
			if (billId == null || getSubBusinessInfo == null)
				return null;
			var subBusinessInfo = getSubBusinessInfo.Invoke();
			if (subBusinessInfo == null)
				return null;
			if (specFieldDataCache.ContainsKey(billId))
				return specFieldDataCache[billId];
			var data = BusinessDataServiceHelper.LoadSingle(this.QueryContext, billId, subBusinessInfo, null);
			specFieldDataCache[billId] = data;
			return data;
		}

		/// <summary>
		/// 获取单据字段中包含所有的附加属性、关联数量、多选基础资料的子业务对象
		/// </summary>
		/// <param name="businessInfo"></param>
		/// <returns></returns>
		internal static Kingdee.BOS.Core.Metadata.BusinessInfo GetBillSubBusinessInfo(Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo)
		{
			// Matches item-class, item-class-type, multi-select base-data, multi-select assistant
			// and multi-language text fields; the result is null when the form has none of them.
			Func<Kingdee.BOS.Core.Metadata.FieldElement.Field, bool> filter = (field) =>
			{
				return field is Kingdee.BOS.Core.Metadata.FieldElement.ItemClassField ||
				field is Kingdee.BOS.Core.Metadata.FieldElement.ItemClassTypeField ||
				field is Kingdee.BOS.Core.Metadata.FieldElement.MulBaseDataField ||
				field is Kingdee.BOS.Core.Metadata.FieldElement.MulAssistantField ||
				field is Kingdee.BOS.Core.Metadata.FieldElement.MultiLangTextField;
			};
			if (businessInfo == null)
				return null;
			var fieldList = businessInfo.GetFieldList();
			var findKeyList = new List<string>();
			foreach (var field in fieldList)
			{
				if (filter(field))
				{
					findKeyList.Add(field.Key);
				}
			}
			if (findKeyList.Count <= 0)
				return null;
			return businessInfo.GetSubBusinessInfo(findKeyList);
		}

		internal Kingdee.BOS.Core.Metadata.FormMetadata LoadMetadata(string formId)
		{
			try
			{
				// Metadata goes through the per-instance cache, so each form id reaches the
				// platform cache only on its first request.
				return GetMeta2.Invoke(this, formId);

			}
			finally
			{
			}

		}

		private Kingdee.BOS.Core.Metadata.FormMetadata LoadMetadateUseLocalCache(string formId)
		{
			if (!MetaDataCache.ContainsKey(formId))
			{
				MetaDataCache[formId] = FormMetaDataCache.GetCachedFormMetaData(this.QueryContext, formId);
			}
			return MetaDataCache[formId];
		}

		private Kingdee.BOS.Core.Metadata.FormMetadata LoadMetadataUsePlatormCache(string formId)
		{
			return FormMetaDataCache.GetCachedFormMetaData(this.QueryContext, formId);
		}

		/// <summary>
		/// 弹性域名缓存
		/// </summary>
		private Dictionary<string, LocaleValue> FlexTypeNameMap
		{
			get
			{
				if (flexTypeNameCache == null)
				{
					// Names for all languages are fetched once; a null result is replaced by an
					// empty map so later calls do not query again.
					flexTypeNameCache = FlexServiceHelper.GetFlexTypeNameAllLang(this.QueryContext);
					if (flexTypeNameCache == null)
					{
						flexTypeNameCache = new Dictionary<string, LocaleValue>();
					}
				}
				return flexTypeNameCache;
			}
		}

		/// <summary>
		/// 获取弹性域任意名称
		/// </summary>
		/// <param name="subFlexFieldKey">弹性域key</param>
		/// <returns></returns>
		public LocaleValue GetFlexTypeName(string subFlexFieldKey)
		{
			// 弹性域名可能包含日文罗马音、英文，也可能是数字字母或者纯数字，所以这里需要先统一转成大写后再处理。
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subFlexFieldKey))
				return null;
			// For example "abc" is looked up as "ABC"; an unknown key gives null.
			var subFlexKey = subFlexFieldKey.ToUpperInvariant();
			if (!this.FlexTypeNameMap.ContainsKey(subFlexKey))
				return null;
			return this.FlexTypeNameMap[subFlexKey];
		}
	}
}
