/*
 * Wraps the platform's data managers and services to load, save, delete and cache-clear
 * DynamicObject data, and to create, extend and drop the physical tables a DynamicObjectType maps
 * to. Loads either take primary keys directly, or run a SQL statement and take each returned row's
 * first property or column as a key. Those keys then go to the view service, a data manager, a
 * business data reader or the cached loader. Saves and deletes funnel into SplitSaveData and
 * SplitDeleteData, which can clear cached entries for the keys first and then work in chunks of
 * 5000. Storage helpers group a type's simple properties into tables by TableGroup, recurse into
 * collection properties, and build KSQL text for create, truncate, drop and alter; the remaining
 * methods reload a full bill when an entry collection is missing and remove workflow records for
 * bills.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;

namespace IxbeNo.MFG.App
{
	/// <summary>
	/// K3 MFG 数据操作类
	/// * 所有的实体数据带 DynamicObject使用该类,请勿直接使用Kingdee.BOS.App.Data.DataManager类.
	/// * 该类其实就是DataManager类,但是增加的泛型操作，以及DynamicObject集合的操作。
	/// </summary>
	public class MFGDataManagerUtil
	{
		#region >>加载数据

		/// <summary>
		/// 加载单据数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkArray"></param>
		/// <param name="dt"></param>
		/// <param name="loadReferenceData"></param>
		/// <returns></returns>
		public static IEnumerable<DynamicObject> LoadDataEx(Context ctx, object[] pkArray, DynamicObjectType dt, bool loadReferenceData = false, OperateOption option =  null)
		{
			// Loads by primary key through the view service; reference loading below works on
			// these same objects, since ToArray copies only the references.
			var result = AppServiceContext.ViewService.Load(ctx, pkArray, dt);
			if (loadReferenceData)
			{
				AppServiceContext.DBService.LoadReferenceObject(ctx, result.ToArray(), dt, true);
			}
			return result;
		}

		/// <summary>
		/// 加载单据数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		/// <param name="sql"></param>
		/// <param name="loadReferenceData"></param>
		/// <returns></returns>
		public static IEnumerable<DynamicObject> LoadDataEx(Context ctx, DynamicObjectType dt, string sql, bool loadReferenceData = false, OperateOption option = null)
		{
			// Forwards with a null parameter array, which the next overload treats the same as
			// having no parameters.
			return LoadDataEx(ctx, dt, sql, null, loadReferenceData, option);
		}


		/// <summary>
		/// 带有参数的Query
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		/// <param name="sql"></param>
		/// <param name="param"></param>
		/// <param name="loadReferenceData"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		public static IEnumerable<DynamicObject> LoadDataEx(Context ctx, DynamicObjectType dt, string sql, SqlParam[] param, bool loadReferenceData = false, OperateOption option = null)
		{
			object[] objList;
			// A null or empty parameter array runs the statement without parameters; otherwise the
			// parameters go with a text command.
			if (param == null || ListUtils.IsEmpty(param))
			{
				// The first property of each returned row is taken as a primary key, so 'select A,
				// B from T' yields only the A values; these keys then go to the key-based
				// overload.
				objList = (DBUtils.ExecuteDynamicObject(ctx, sql)).Select(o => o.DynamicObjectType.Properties[0].GetValue(o)).ToArray();
			}
			else
			{
				objList = (DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, param)).Select(o => o.DynamicObjectType.Properties[0].GetValue(o)).ToArray();
			}
			return MFGDataManagerUtil.LoadDataEx(ctx, objList, dt, loadReferenceData, option);
		}

        /// <summary>
        /// 根据主键加载数据集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt"></param>
        /// <param name="sql"></param>
        /// <param name="bLazyRead"></param>
        /// <returns></returns>
		public static IEnumerable LoadData(Context ctx, DynamicObjectType dt, string sql, bool bLazyRead = false)
        {
            IEnumerable ids;
            // With bLazyRead, the query is not run here: a factory that opens a data reader is
            // passed to DataReaderEnumerable instead.
            if (bLazyRead)
            {
                ids = new DataReaderEnumerable(() =>
                {
                    return DBUtils.ExecuteReader(ctx, sql);
                });
            }
            else
            {
                // Otherwise the query runs now and the first property of each row becomes a key;
                // the Select projection itself is only evaluated when the keys are enumerated.
                ids = DBUtils.ExecuteDynamicObject(ctx, sql).Select(p => p.DynamicObjectType.Properties[0].GetValue(p));
            }
            // Either key source goes to the data-manager read overload below.
            return MFGDataManagerUtil.LoadData(ctx, ids, dt);
        }

        /// <summary>
        /// 带参数的加载
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt"></param>
        /// <param name="sql"></param>
        /// <param name="paramList"></param>
        /// <param name="bLazyRead"></param>
        /// <returns></returns>
        public static IEnumerable LoadData(Context ctx, DynamicObjectType dt, string sql, List<SqlParam> paramList, bool bLazyRead = false)
        {
            IEnumerable ids;
            if (bLazyRead)
            {
                ids = new DataReaderEnumerable(() =>
                {
                    // Same lazy path as the overload above, with the parameter list passed to the
                    // reader.
                    return DBUtils.ExecuteReader(ctx, sql, paramList);
                });
            }
            else
            {
                // paramList is dereferenced here, so it must not be null on the eager path.
                ids = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paramList.ToArray()).Select(p => p.DynamicObjectType.Properties[0].GetValue(p));
            }
            return MFGDataManagerUtil.LoadData(ctx, ids, dt);
        }

		/// <summary>
		/// 泛型数据加载方法
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="oids">数据ID集合</param>
		/// <param name="dt">DynamicObjectType</param>
		/// <returns></returns>
		public static IEnumerable LoadData(Context ctx, IEnumerable oids, DynamicObjectType dt)
		{
			// A fresh option with BatchSize 2000 is built per call, and the data manager reads
			// through an OLE DB driver bound to this context.
			OperateOption option = OperateOption.Create();
			option.SetVariableValue("BatchSize", 2000);
			IDbDriver driver = new OLEDbDriver(ctx);
			IDataManager dataManager = DataManagerUtils.GetDataManager(dt, driver, option);
			// Read's result is returned as is; callers receive it as a non-generic IEnumerable and
			// must cast the items themselves.
			return dataManager.Read(oids);
		}

		/// <summary>
		/// 批量真实数据加载操作，它的速度远快于LoadDataWithCache方法
		/// 非现在数据，推荐使用
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkArray"></param>
		/// <param name="type"></param>
		/// <param name="loadReferenceData"></param>
		/// <returns></returns>
		public static DynamicObject[] LoadData(Context ctx, object[] pkArray, DynamicObjectType type, bool loadReferenceData)
        {
            // Loads through BusinessDataReader into an array; loadReferenceData is passed straight
            // to it.
            var brProvider = new BusinessDataReader(ctx);
            return brProvider.Load(pkArray, type, loadReferenceData);
		}

		/// <summary>
		/// 使用DynamicObjectType直接及性能的查询
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		/// <param name="filter"></param>
		/// <returns></returns>
		public static IEnumerable<DynamicObject> SelectData(Context ctx, DynamicObjectType dt, string filter)
		{
			// Same option and driver setup as the key-based LoadData, but rows are picked by a
			// filter string given to the data manager's Select.
			OperateOption option = OperateOption.Create();
			option.SetVariableValue("BatchSize", 2000);
			IDbDriver driver = new OLEDbDriver(ctx);
			IDataManager dataManager = DataManagerUtils.GetDataManager(dt, driver, option);
			// OfType drops any returned entry that is not a DynamicObject.
			return dataManager.Select(filter, option).OfType<DynamicObject>();			
		}

		/// <summary>
		/// 使用带缓存的方式加载数据,具有更新缓存功能
		/// 适合基础资料,假单据查看功能
		/// LoadWithCache方法在system表中可以找到FQueryCachePeriod即为缓存时间的设置，默认为120s。
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkArray"></param>
		/// <param name="dt"></param>
		/// <param name="loadReferenceData"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		public static IEnumerable<DynamicObject> LoadDataWithCache(Context ctx, object[] pkArray, DynamicObjectType dt, bool loadReferenceData = false, OperateOption option = null)
        {
            // When the caller supplies an option, BatchSize 2000 is written into that same object,
            // so the setting stays on it after the call.
            if (option == null) option = OperateOption.Create();
            option.SetVariableValue("BatchSize", 2000);
            // The cached load gets the keys, the reference-data flag and the option unchanged.
            return AppServiceContext.ViewService.LoadWithCache(ctx, pkArray, dt, loadReferenceData, option);
		}

		/// <summary>
		/// 通过sql来加载数据,该方法不建议使用
		/// 比较耗费资源
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		/// <param name="sql"></param>
		/// <param name="loadReferenceData"></param>
		/// <param name="option"></param>
		/// <returns></returns>
        public static IEnumerable<DynamicObject> LoadDataWithCache(Context ctx, DynamicObjectType dt, string sql, bool loadReferenceData = false, OperateOption option = null)
        {
            // Keys are gathered from the first column of each row while the reader is open.
            List<Object> ids = new List<Object>();
            using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
            {
                while (dr.Read())
                {
                    ids.Add(dr[0]);
                }
            }
            // The using block has already closed the reader before the cached load starts.
            return LoadDataWithCache(ctx, ids.ToArray(), dt, loadReferenceData, option);
        }

        /// <summary>
        /// 通过sql来加载数据,分为两步： 
        /// 1、根据数据库查询出数据的pk
        /// 2、根据pk去加载缓存。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt"></param>
        /// <param name="sql"></param>
        /// <param name="loadReferenceData"></param>
        /// <param name="option"></param>
        /// <param name="sqlParamList">sql语句的参数</param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> LoadDataWithCache(Context ctx, DynamicObjectType dt, string sql, bool loadReferenceData = false, OperateOption option = null,params SqlParam[] sqlParamList)
        {
            List<Object> ids = new List<Object>();
            List<SqlParam> paramslist = new List<SqlParam>();
            // A null or empty params array leaves an empty parameter list, so the reader runs the
            // plain statement.
            if (!ListUtils.IsEmpty(sqlParamList))
            {
                paramslist = sqlParamList.ToList();
            }

            // Keys come from the first column of each row, read while the reader is open.
            using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, paramslist))
            {
                while (dr.Read())
                {
                    ids.Add(dr[0]);
                }
            }
            // The reader is closed by the using block before the keys go to the key-based cached
            // load.
            return LoadDataWithCache(ctx, ids.ToArray(), dt, loadReferenceData, option);
        }


		/// <summary>
		/// 根据数据库类型清除缓存
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		public static void ClearDataEntityCache(Context ctx, DynamicObjectType dt)
		{
			// Clears the entity cache for the whole type rather than for particular keys;
			// ClearCache below targets keys.
			var cacheManager = new DataEntityCacheManager(ctx, dt);
			cacheManager.RemoveCacheByDt();
		}

		#endregion

		#region >>clone on save

		/// <summary>
		/// 克隆一个数据包,涉及到主键会清空
		/// </summary>
		/// <param name="dataEntities"></param>
		/// <param name="crateNew"></param>
		/// <param name="clearPrimaryKeyValue"></param>
		/// <param name="cloneAction"></param>
		/// <returns></returns>
		public static IEnumerable<DynamicObject> CloneData(Context ctx, IEnumerable<DynamicObject> dataEntities, bool crateNew = true, bool clearPrimaryKeyValue = true, Action<DynamicObject, DynamicObject> cloneAction = null )
		{
			var result = new List<DynamicObject>();
			// Null or empty input returns the empty list, so callers never get null back; Count()
			// enumerates the input once before the loop.
			if (dataEntities == null || dataEntities.Count() <= 0)
			{
				return result;
			}
			// With crateNew each entity is cloned and the clones are returned; without it the
			// caller's own objects are returned after being changed in place.
			if (crateNew)
			{
				//创建对象
				foreach (var dataEntity in dataEntities)
				{
					// The second argument false and clearPrimaryKeyValue go straight to
					// OrmUtils.Clone; cloneAction then receives the source first and the clone
					// second, so it can copy or adjust fields.
					var cloneEntity = OrmUtils.Clone(dataEntity, false, clearPrimaryKeyValue) as DynamicObject;
					if (cloneAction != null)
					{
						cloneAction(dataEntity, cloneEntity);
					}
					result.Add(cloneEntity);
				}
				return result;
			}
			else
			{
				// No copies are made here: ClearSnapShot alters the caller's entities and their
				// child rows directly.
				result.AddRange(dataEntities);
				foreach (var item in result)
				{
					ClearSnapShot(item);
				}
				return result;
			}
		}

		/// <summary>
		/// 获取保存的数据包
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities"></param>
		/// <param name="dt"></param>
		/// <param name="includeDefaultValue"></param>
		/// <returns></returns>
		public static ISaveDataSet GetSaveDataSet(Context ctx, IEnumerable<DynamicObject> dataEntities, DynamicObjectType dt, bool includeDefaultValue = true )
		{
			// Builds a data manager with no option and asks it for the save data set of the given
			// entities; includeDefaultValue is passed through unchanged.
			var driver = new OLEDbDriver(ctx);
			var dbmgr = DataManagerUtils.GetDataManager(dt, driver, null);
			return dbmgr.GetSaveDataSet(dataEntities.ToArray(),includeDefaultValue);
		}

		#endregion

		#region >>SaveData

		/// <summary>
		/// 数据保存 
		/// 注：DataManager.Save方法会自动返回GetNextNumberIncludeDirty(operateOptionKey);获取的数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="items"></param>
		/// <param name="dt"></param>
		/// <param name="isClearCache"></param>
		/// <param name="bCacheMetadata"></param>
		public static void SaveData(Context ctx, IEnumerable items, DynamicObjectType dt, bool isClearCache = true, bool bCacheMetadata = true)
        {
            // Materialises items as a DynamicObject array before the split save, so a lazy
            // sequence is enumerated once, here.
            DynamicObject[] pks = DataManagerUtils.ToArray<DynamicObject>(items);
            MFGDataManagerUtil.SplitSaveData(ctx, pks, dt, isClearCache, bCacheMetadata);
		}

        /// <summary>
        /// 拆分保存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="saveItems"></param>
        /// <param name="dt"></param>
        /// <param name="isCleanCache"></param>
        /// <param name="bCacheMetadata">批量保存,分页保存的时候需要设置该参数为false,在保存完之后要手动清除保存的实体缓存。</param>
        public static void SplitSaveData(Context ctx, IEnumerable<DynamicObject> saveItems, DynamicObjectType dt, bool isCleanCache, bool bCacheMetadata = true)
        {
            // Null or empty input returns without creating a driver or touching the database.
            if (ListUtils.IsEmpty(saveItems)) return;

            // A private list is copied so that chunks can be removed from its front without
            // altering the caller's sequence.
            List<DynamicObject> items = saveItems.ToList();

            IDbDriver driver = new OLEDbDriver(ctx);
            OperateOption option = OperateOption.Create();
            // CacheMetadata follows bCacheMetadata; per the parameter note, paged saves pass false
            // and clear the entity cache themselves afterwards.
            option.SetVariableValue("CacheMetadata", bCacheMetadata);
            // Every chunk is saved with BatchSize 5000 and BulkCopy on.
            option.SetVariableValue("BatchSize", 5000);
            option.SetVariableValue("BulkCopy", true);
            IDataManager dataManager = DataManagerUtils.GetDataManager(dt, driver, option);
            #region clearCache
            if (isCleanCache)
            {
                // Cache entries are cleared before saving, using the keys the items carry at this
                // point; keys assigned later by AutoSetPrimaryKey are not in this list.
                DynamicProperty pk = dt.PrimaryKey;
                ClearCache(ctx, dt, items.Select(p => pk.GetValue(p)));
            }
            #endregion


            // Saves in chunks of 5000: for 12000 items the loop saves 5000, 5000 and then 2000,
            // removing each chunk from the front until the list is empty.
            while (items.Count > 0)
            {
                List<DynamicObject> subItems = items.Take(5000).ToList();

                // Keys are assigned chunk by chunk, right before that chunk's Save.
                AppServiceContext.DBService.AutoSetPrimaryKey(ctx, subItems.ToArray(), dt);

                dataManager.Save(subItems);
                items.RemoveRange(0, subItems.Count);
            }
        }
		#endregion

		#region >>Delete Data

		/// <summary>
		/// 数据删除 
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="oids"></param>
		/// <param name="dt"></param>
		/// <param name="option"></param>
		public static void DeleteData(Context ctx, IEnumerable oids, DynamicObjectType dt, OperateOption option = null)
        {
            // Copies the non-generic ids into a List<object> so SplitDeleteData gets a generic
            // sequence that can be enumerated again; cache clearing is on for this path.
            List<Object> pks = new List<Object>();
            foreach (Object id in oids)
            {
                pks.Add(id);
            }
            SplitDeleteData(ctx, pks, dt, true, option);
		}

		/// <summary>
		/// 通过sql查询数据并删除
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		/// <param name="sql"></param>
		public static void DeleteData(Context ctx, DynamicObjectType dt, string sql)
		{
			// Runs the query now and deletes by the first property of each returned row, with
			// cache clearing on.
			DeleteData(ctx,
				(DBUtils.ExecuteDynamicObject(ctx, sql)).Select(o => o.DynamicObjectType.Properties[0].GetValue(o))
				, dt,null);
		}

        /// <summary>
        /// 拆分删除数据，推荐使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oids"></param>
        /// <param name="dt"></param>
        /// <param name="isCleanCache"></param>
        /// <param name="option"></param>
        public static void SplitDeleteData(Context ctx, IEnumerable<object> oids, DynamicObjectType dt, bool isCleanCache, OperateOption option = null)
        {
            // Null or empty input returns before any option or driver is created.
            if (ListUtils.IsEmpty(oids)) return;
            // A caller-supplied option receives BatchSize 5000 and keeps it after the call.
            if (option == null) option = OperateOption.Create();
            option.SetVariableValue("BatchSize", 5000);
            IDbDriver driver = new OLEDbDriver(ctx);
            IDataManager dataManager = DataManagerUtils.GetDataManager(dt, driver, option);
            // The cache is cleared for the ids as given, duplicates included, before they are
            // de-duplicated.
            if (isCleanCache)
            {
                ClearCache(ctx, dt, oids);
            }
            // Distinct leaves one entry per key, so a key listed twice is passed to Delete once.
            List<object> pks = oids.Distinct().ToList();

       
            // Deletes in chunks of 5000 keys; 12000 distinct keys give three Delete calls of 5000,
            // 5000 and 2000.
            while (pks.Count > 0)
            {
                List<object> subPk = pks.Take(5000).ToList();
                dataManager.Delete(subPk);
                pks.RemoveRange(0, subPk.Count);
            }
        }

		/// <summary>
		/// 不带缓存清楚操作的删除
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="oids"></param>
		/// <param name="dt"></param>
		/// <param name="option"></param>
		public static void DeleteDataNoCache(Context ctx, IEnumerable oids, DynamicObjectType dt, OperateOption option = null)
        {
            // Same copy as DeleteData, but SplitDeleteData is told not to clear the cache.
            List<Object> pks = new List<Object>();
            foreach (Object id in oids)
            {
                pks.Add(id);
            }
            MFGDataManagerUtil.SplitDeleteData(ctx,pks, dt, false, option);
		}

		/// <summary>
		/// 不带缓存清楚操作的删除
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt"></param>
		/// <param name="sql"></param>
		public static void DeleteDataNoCache(Context ctx, DynamicObjectType dt, string sql)
		{
			// Runs the query now and deletes by the first property of each row, without clearing
			// the cache.
			DeleteDataNoCache(ctx,
				(DBUtils.ExecuteDynamicObject(ctx, sql)).Select(o => o.DynamicObjectType.Properties[0].GetValue(o))
				, dt);
		}

		#endregion

		#region >>缓存清除操作

		/// <summary>
		/// 清除数据内部使用的快照。完全克隆使用。
		/// </summary>
		/// <param name="dataEntity"></param>
		private static void ClearSnapShot(DynamicObject dataEntity)
		{
			// Marks the entity dirty and sets its primary-key snapshot to null.
			dataEntity.GetDataEntityType().SetDirty(dataEntity, true);
			dataEntity.GetDataEntityType().SetPkSnapshot(dataEntity, null);
			// The key is reset to an empty string for string key types and to 0 for any other key
			// type.
			if (typeof(string).IsAssignableFrom(dataEntity.DynamicObjectType.PrimaryKey.PropertyType))
			{
				dataEntity.DynamicObjectType.PrimaryKey.SetValue(dataEntity, "");
			}
			else
			{
				dataEntity.DynamicObjectType.PrimaryKey.SetValue(dataEntity, 0);
			}
			// Items of each collection property are reset the same way, recursively, so entry rows
			// lose their keys too; other properties and empty or null collections are skipped.
			foreach (var prop in dataEntity.DynamicObjectType.Properties)
			{
				DynamicObjectCollection data = null;
				if (prop is ICollectionProperty)
				{
					data = prop.GetValue(dataEntity) as DynamicObjectCollection;
				}
				if (data != null && data.Count() > 0)
				{
					// ToList copies the items before ForEach runs the recursive reset on each one.
					data.ToList().ForEach(subDataEntity => ClearSnapShot(subDataEntity));
				}
			}
		}

        /// <summary>
        ///  清除指定的缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt"></param>
        /// <param name="oids"></param>
        public static void ClearCache(Context ctx, DynamicObjectType dt, IEnumerable oids)
        {
            // Only null returns early here; an empty sequence still makes one ClearCache call with
            // no ids, because the do-while body runs once.
            if (oids == null) return;

            // Converts the non-generic sequence to an object array, so the counting and slicing
            // below work on a fixed set.
            IEnumerable<object> ids = DataManagerUtils.ToArray<object>(oids);
            IBusinessDataService bw = AppServiceContext.BusinessDataService;

            //分批清除，每次清除10000
            int allCount = ids.Count();
            // Batches hold at most 10000 ids. For 25000 ids, batchSize is 10000, and the loop
            // clears the ranges starting at 0, 10000 and 20000, stopping once 3 × 10000 is no
            // longer below 25000. For 8000 ids, one batch of 8000 is cleared.
            int batchSize = allCount > 10000 ? 10000 : allCount;
            int runTotalTimes = 0;

            do
            {
                IEnumerable<Object> subIds = ids.Skip(runTotalTimes * batchSize).Take(batchSize);
                bw.ClearCache(ctx, dt, subIds);
                // batchSize is 0 only when allCount is 0, and then the test 0 < 0 ends the loop
                // after its single pass.
                runTotalTimes++;
            } while (runTotalTimes * batchSize < allCount);
        }

        /// <summary>
        ///  清除指定的缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dt"></param>
        /// <param name="oids"></param>
        public static void ClearCache(Context ctx, DynamicObjectType dt, IEnumerable<object> oids)
        {
            // Null or empty input returns early, so batchSize is at least 1 in the loop below.
            if (ListUtils.IsEmpty(oids)) return;
            IBusinessDataService bw = AppServiceContext.BusinessDataService;

            //分批清除，每次清除10000
            int allCount = oids.Count();
            int batchSize = allCount > 10000 ? 10000 : allCount;
            int runTotalTimes = 0;
            do
            {
                // oids is enumerated again for each Skip/Take, so a lazily computed sequence, such
                // as the key projection passed by SplitSaveData, is recomputed for every batch.
                IEnumerable<object> subIds = oids.Skip(runTotalTimes * batchSize).Take(batchSize);
                bw.ClearCache(ctx, dt, subIds);
                runTotalTimes++;
            } while (runTotalTimes * batchSize < allCount);
        }
        #endregion

        #region >>临时表操作

        /// <summary>
        /// 获取动态类型数据的存储结构信息
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="extProperties"></param>
        /// <returns></returns>
        public static Dictionary<string, List<DynamicProperty>> GetDynamicStorageInfo(Context ctx, IDataEntityType dt, params DynamicProperty[] extProperties)
        {
            // Both checks throw ArgumentNullException; the second fires for a blank type name or
            // for a type with no properties.
            if (dt == null)
                throw new ArgumentNullException("dt");
            if (string.IsNullOrWhiteSpace(dt.Name) || dt.Properties.Count <= 0)
                throw new ArgumentNullException("dt.Name");
            string tableName = dt.GetTableName();
            List<DynamicProperty> properties = new List<DynamicProperty>();
            Dictionary<string, List<DynamicProperty>> resultTableStorageCache = new Dictionary<string, List<DynamicProperty>>();
            foreach (var prop in dt.Properties)
            {
                // properties is reset on each pass; TryGetValue below assigns it again.
                properties = null;
                
                // Complex and LocaleValue properties get no column in any table.
                if (prop is IComplexProperty || typeof(LocaleValue).IsAssignableFrom(prop.PropertyType))
                {
                    //支持复杂属性与多语言暂缓
                    continue;
                }
                if (prop is ICollectionProperty)
                {
                    // Collection item types recurse with this type's primary key as their only
                    // extra property, so each child table carries the parent key. The child's
                    // tables are merged into the result, and a table name already present has its
                    // list replaced.
                    var subTableDic = GetDynamicStorageInfo(ctx,((ICollectionProperty)prop).CollectionItemPropertyType, new DynamicProperty[1] { dt.PrimaryKey as DynamicProperty });
                    foreach (var item in subTableDic)
                    {
                        resultTableStorageCache[item.Key] = item.Value;
                    }
                    continue;
                }
                // Only properties carrying a SimplePropertyAttribute are stored; any other
                // property is skipped.
                SimplePropertyAttribute spa = prop.GetCustomAttributes(typeof(SimplePropertyAttribute), true).FirstOrDefault() as SimplePropertyAttribute;
                if (spa != null)
                {
                    string sudTable = "";
                    bool bAppendPK = !string.IsNullOrWhiteSpace(spa.TableGroup);
                    // The table name is the type's table alone, or table_group when TableGroup is
                    // not blank, so table T with group G becomes T_G.
                    sudTable = string.Format("{0}{1}", tableName, (bAppendPK ? string.Format("_{0}", spa.TableGroup) : ""));
                    // The first property of a table starts its list with the extra properties,
                    // plus this type's primary key when the table is grouped; later properties of
                    // the same table are appended to that list.
                    if (!resultTableStorageCache.TryGetValue(sudTable, out properties))
                    {
                        properties = new List<DynamicProperty>();
                        properties.AddRange(extProperties);
                        if (bAppendPK)
                        {
                            properties.Add(dt.PrimaryKey as DynamicProperty);
                        }
                        resultTableStorageCache[sudTable] = properties;
                    }
                    properties.Add(prop as DynamicProperty);
                }
            }
            // Keys are table names, and values are the ordered column properties of each table.
            return resultTableStorageCache;
        }

        /// <summary>
        /// 创建动态类型的临时存储
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="bForceRecreated"></param>
        /// <param name="extProperties"></param>
        public static void CreateDynamicStorage(Context ctx, IDataEntityType dt, bool bForceRecreated = false, params DynamicProperty[] extProperties)
        {
            if (dt == null)
                throw new ArgumentNullException("dt");
            if (string.IsNullOrWhiteSpace(dt.Name) || dt.Properties.Count <= 0)
                throw new ArgumentNullException("dt.Name");
            // Each table from GetDynamicStorageInfo is created in turn, with bForceRecreated
            // passed through.
            var tableStorageCache = GetDynamicStorageInfo(ctx, dt, extProperties);
            foreach (var item in tableStorageCache)
            {
                List<DynamicProperty> props = new List<DynamicProperty>();
                // Extra properties not already put in a table's list are added ahead of its stored
                // columns, so every table gets them once.
                if (extProperties != null)
                    props.AddRange(extProperties.Except(item.Value));
                props.AddRange(item.Value);
                InternalCreateDynamicStorage(ctx, item.Key, bForceRecreated, props.ToArray());
            }
        }

        /// <summary>
        /// 创建动态类型的物理表索引结构
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="indexes"></param>
        public static void CreateDynamicStorageIndex(Context ctx, IEnumerable<SqlIndexItem> indexes)
        {
            List<String> ksqls = new List<string>();
            foreach (var item in indexes)
            {
                // Index items with no fields, or with a blank name or table name, are left out of
                // the batch.
                if (item.Fields.Count > 0 && !string.IsNullOrWhiteSpace(item.Name) && !string.IsNullOrWhiteSpace(item.TableName))
                {
                    ksqls.Add(item.GetKsqlString());
                }
            }
            try
            {
                // ExecuteBatch runs only when at least one index statement was built.
                if (ksqls.Count > 0)
                    AppServiceContext.DBService.ExecuteBatch(ctx, ksqls);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新动态类型的临时存储
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="properties"></param>
        public static void UpdateDynamicStorage(Context ctx, IDataEntityType dt, params DynamicProperty[] properties)
        {
            List<string> cmds = new List<string>();
            // Each property gets a statement that adds its column only when KSQL_USERCOLUMNS does
            // not list it for that table yet.
            foreach (var prop in properties)
            {
                // The property must carry a SimplePropertyAttribute, because spa is dereferenced
                // on the next line.
                SimplePropertyAttribute spa = prop.GetCustomAttributes(typeof(SimplePropertyAttribute), true).FirstOrDefault() as SimplePropertyAttribute;
                // A null TableGroup targets the base table; any other value, such as G, targets
                // table_G.
                string sudTable = spa.TableGroup == null ? "" : "_" + spa.TableGroup;
                var sb = new StringBuilder();
                // Table and field names are upper-cased to match the UPPER() comparisons in the
                // existence check.
                var tbName = (dt.GetTableName() + sudTable).ToUpperInvariant();
                var fieldName = prop.GetFieldName().ToUpperInvariant();
                //大小写转换
                sb.AppendFormat(" IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE UPPER(KSQL_COL_TABNAME) = '{0}' AND UPPER(KSQL_COL_NAME) IN ('{1}')) \r\n", tbName, fieldName);
                sb.AppendFormat(" ALTER TABLE {0} ADD ({1});", tbName, prop.ToKSqlString());
                cmds.Add(sb.ToString());
            }
            // All ALTER statements go in one batch, and only when at least one property was given.
            if (cmds.Count > 0)
                AppServiceContext.DBService.ExecuteBatch(ctx, cmds);
        }


        /// <summary>
        /// 删除动态类型的临时存储
        /// </summary>
        /// <param name="dt"></param>
        public static void DeleteDynamicStorage(Context ctx, IDataEntityType dt)
        {
            // Immediate drops are chosen only on SQL Server; on any other database the tables are
            // only handed to DeleteTemporaryTableName.
            DeleteDynamicStorage(ctx, dt, ctx.DatabaseType == DatabaseType.MS_SQL_Server);
            //主要是为了兼容综合库方案,oracle下不能及时删除前端有锁，Oracle），等回收程序来判断是否有无引用对象然后去删所有的临时表及记录。
        }

        /// <summary>
        /// 删除动态类型的临时存储
        /// </summary>
        /// <param name="dt"></param>
        public static void DeleteDynamicStorage(Context ctx, IDataEntityType dt, bool bImmediateDel = true)
        {
            if (dt == null)
                throw new ArgumentNullException("dt");
            // Collects the same table names CreateDynamicStorage builds, including child
            // collection tables.
            string[] tables = InternalGetDynamicObjectTypeTables(dt).ToArray();
            DeleteTempTableNames(ctx, tables, bImmediateDel);
        }
        /// <summary>
        /// 统一删除临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tables"></param>
        /// <param name="bImmediateDel"></param>
        public static void DeleteTempTableNames(Context ctx, string[] tables, bool bImmediateDel)
        {
            // Table names are handed to DeleteTemporaryTableName in every case; the drop
            // statements below are built only when bImmediateDel is true.
            AppServiceContext.DBService.DeleteTemporaryTableName(ctx, tables.ToArray());
            if (!bImmediateDel)
                return;
            List<string> cmds = new List<string>();
            // Each table gets its own drop guarded by an existence check, so a table that is
            // already gone is skipped.
            foreach (var tableName in tables)
            {
                var sb = new StringBuilder();
                sb.AppendFormat("if exists(select top 1 1 from KSQL_USERTABLES where KSQL_TABNAME='{0}') \r\n", tableName);
                sb.AppendFormat("      drop table {0} \r\n", tableName);
                cmds.Add(sb.ToString());
            }
            if (cmds.Count > 0)
                AppServiceContext.DbUtils.ExecuteBatch(ctx, cmds, 1);
        }

        /// <summary>
        /// 创建一个物理表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="properties"></param>
        internal static void InternalCreateDynamicStorage(Context ctx, string tableName, bool bForceRecreated, params DynamicProperty[] properties)
        {
            // The name is upper-cased before it is used in the KSQL_USERTABLES checks and the DDL.
            tableName = tableName.ToUpperInvariant();
            var sb = new StringBuilder();
            // The first statement handles an existing table: it is dropped when bForceRecreated is
            // set and otherwise truncated, which keeps its old columns.
            sb.AppendFormat("if exists(select top 1 1 from KSQL_USERTABLES where KSQL_TABNAME='{0}')", tableName);
            sb.AppendLine();
            sb.AppendLine("begin");
            if (bForceRecreated)
            {
                sb.AppendFormat(" drop table {0} \r\n", tableName);
            }
            else
            {
                sb.AppendFormat(" truncate table {0} ", tableName);
            }
            sb.AppendLine("end");
            if (sb.Length > 0)
                AppServiceContext.DBService.Execute(ctx, sb.ToString());
            sb = new StringBuilder();
            // The second statement creates the table only if it no longer exists, so after a
            // truncate the create is skipped and the old columns stay even if the properties
            // changed.
            sb.AppendFormat("if not exists(select top 1 1 from KSQL_USERTABLES where KSQL_TABNAME='{0}')", tableName);
            sb.AppendLine("begin");
            sb.AppendFormat(" create table {0} (\r\n", tableName);
            bool isFirst = true;
            bool haveProperty = false;
            // Columns after the first are prefixed with a comma; properties whose KSQL text is
            // blank are left out.
            foreach (var prop in properties)
            {
                string ksql = prop.ToKSqlString();
                if (!string.IsNullOrWhiteSpace(ksql))
                {
                    haveProperty = true;
                    if (isFirst)
                    {
                        sb.AppendLine(ksql);
                        isFirst = false;
                    }
                    else
                    {
                        sb.AppendLine("," + ksql);
                    }
                }
            }
            sb.AppendLine(")");
            sb.AppendLine("end");
            // If no property yields column text, the create is not run, so with bForceRecreated
            // the table ends up dropped and not created again.
            if (haveProperty && sb.Length > 0)
                AppServiceContext.DBService.Execute(ctx, sb.ToString());
        }

        /// <summary>
        /// 创建一个临时表。
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="bForceRecreated"></param>
        /// <param name="sqlQuery"></param>
        public static void CreateTempStorageByQuery(Context ctx, string tableName, string sqlQuery, bool bForceRecreated = false)
        {
            var sb = new StringBuilder();
            // A blank table name or query throws before any SQL runs.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(sqlQuery))
            {
                throw new ArgumentNullException("tableName+sqlQuery");
            }
            // The same two-step pattern as InternalCreateDynamicStorage, except that the table
            // name is used as given, without upper-casing.
            sb.AppendFormat("if exists(select top 1 1 from KSQL_USERTABLES where KSQL_TABNAME='{0}') \r\n", tableName);
            sb.AppendLine();
            sb.AppendLine("begin");
            if (bForceRecreated)
            {
                sb.AppendFormat(" drop table {0} \r\n", tableName);
            }
            else
            {
                sb.AppendFormat(" truncate table {0} ", tableName);
            }
            sb.AppendLine("end");
            if (sb.Length > 0)
                AppServiceContext.DBService.Execute(ctx, sb.ToString());
            sb = new StringBuilder();
            // For example, 'select a, b from t where c = 1' with table X becomes 'select a, b into
            // X from t where c = 1', so X is created from the query's result.
            sb.AppendFormat("if not exists(select top 1 1 from KSQL_USERTABLES where KSQL_TABNAME='{0}')", tableName);
            sb.AppendLine("begin");
            // The first " from " (any case) in the query gets "into table" inserted, turning the
            // select into a select-into; every other " from ", such as one in a subquery, is left
            // as it is.
            sb.AppendFormat("  {0} \r\n", new Regex(" from ", RegexOptions.IgnoreCase).Replace(sqlQuery, string.Format(" into {0} from ", tableName), 1));
            sb.AppendLine("end");
            if (sb.Length > 0)
                AppServiceContext.DBService.Execute(ctx, sb.ToString());
        }
        #endregion

        #region 查询

        /// <summary>
        /// 获取动态类型所有可能建立的物理表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        internal static IEnumerable<string> InternalGetDynamicObjectTypeTables(IDataEntityType dt)
        {
            List<string> tableNames = new List<string>();
            // A null type gives an empty list, which also ends the recursion.
            if (dt == null)
                return tableNames;
            string tableName = dt.GetTableName();
            List<DynamicProperty> properties = new List<DynamicProperty>();
            Dictionary<string, List<DynamicProperty>> resultTableStorageCache = new Dictionary<string, List<DynamicProperty>>();
            // Applies the same skip rules and table_group naming as GetDynamicStorageInfo, but
            // keeps only the table names.
            foreach (var prop in dt.Properties)
            {
                properties = null;
                if (prop is IComplexProperty || typeof(LocaleValue).IsAssignableFrom(prop.PropertyType))
                {
                    //支持复杂属性与多语言暂缓
                    continue;
                }
                if (prop is ICollectionProperty)
                {
                    // Child tables from collection properties are appended as they are met, ahead
                    // of this type's own tables.
                    tableNames.AddRange(InternalGetDynamicObjectTypeTables(((ICollectionProperty)prop).CollectionItemPropertyType));
                }
                else
                {
                    SimplePropertyAttribute spa = prop.GetCustomAttributes(typeof(SimplePropertyAttribute), true).FirstOrDefault() as SimplePropertyAttribute;
                    if (spa != null)
                    {
                        string sudTable = "";
                        bool bAppendPK = !string.IsNullOrWhiteSpace(spa.TableGroup);
                        sudTable = string.Format("{0}{1}", tableName, (bAppendPK ? string.Format("_{0}", spa.TableGroup) : ""));
                        if (!resultTableStorageCache.TryGetValue(sudTable, out properties))
                        {
                            properties = new List<DynamicProperty>();
                            if (bAppendPK)
                            {
                                properties.Add(dt.PrimaryKey as DynamicProperty);
                            }
                            resultTableStorageCache[sudTable] = properties;
                        }
                        properties.Add(prop as DynamicProperty);
                    }
                }
            }
            // This type's own table names are added last, after all child table names.
            tableNames.AddRange(resultTableStorageCache.Keys);
            return tableNames;
        }
        #endregion

        /// <summary>
        /// 获取完整的单据数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dynamicObject"></param>
        /// <param name="ormEntity"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        public static DynamicObject GetFullBillData(Context ctx, DynamicObject dynamicObject, string ormEntity, string billType)
        {
            // The bill is reloaded only when the object exists and its ormEntity collection reads
            // as null; otherwise the same object is returned.
            if (dynamicObject != null && dynamicObject.GetDynamicObjectItemValue(ormEntity, default(DynamicObjectCollection)) == null)
            {
                // The key comes from the Id property, with 0 given as the default value.
                long billId = dynamicObject.GetDynamicObjectItemValue("Id", 0L);
                // billType is loaded as form metadata, and the DynamicObjectType from its business
                // info is used for LoadSingle.
                FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, billType);
                return AppServiceContext.ViewService.LoadSingle(ctx, billId, formMetadata.BusinessInfo.GetDynamicObjectType());
            }
            return dynamicObject;
        }

        /// <summary>
        /// 获取完整的单据入口实体数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dynamicObject"></param>
        /// <param name="ormEntity"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetEntityData(Context ctx, DynamicObject dynamicObject, string ormEntity, string billType)
        {
            // A null object returns null without any load.
            if (dynamicObject == null)
            {
                return null;
            }
            // The object may be replaced by a freshly loaded bill before the collection is read
            // from it.
            dynamicObject = GetFullBillData(ctx, dynamicObject, ormEntity, billType);
            return (DynamicObjectCollection)dynamicObject[ormEntity];
        }
        /// <summary>
        /// 删除内部流程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lstIds"></param>
        public static void DeleteBillWorkFlow(Context ctx, string formId, List<object> lstIds)
        {
            // A null or empty id list returns without querying.
            if (ListUtils.IsEmpty(lstIds))
                return;
            //查询流程是否存在
            var query_wf_pibimap = "select  top 1 1 from t_wf_pibimap where FOBJECTTYPEID=@FormId ";
            // formId is passed as a parameter rather than being formatted into the SQL.
            List<SqlParam> queryParams = new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, formId) };
            bool hasWF = false;
            using (var rdr = AppServiceContext.DbUtils.ExecuteReader(ctx, query_wf_pibimap, queryParams))
            {
                // One row is enough, so the loop stops after the first read.
                while (rdr.Read())
                {
                    hasWF = true;
                    break;
                }
            }
            // The workflow delete runs only when t_wf_pibimap has at least one row for this form
            // id.
            if (!hasWF)
                return;

            AppServiceContext.GetService<ICommonService>().DeleteWrokFlowByBIllId(ctx, formId, lstIds);
        }
    }

}
