/*
 * Collects preset data items per database and then applies them. Gather drops incomplete items and
 * merges the rest into a list stored in _gatherPreData under the context's DBId. Among items of
 * the same type that Equals each other, it keeps the one with the later CDT stamp. Execute runs
 * BeforeExecuteUpdate, passes each gathered item for that database to the overridable
 * ExecuteUpdate, records exceptions as error results and then empties the list. Results build up
 * in one _results list shared by Execute, Clear and ExecuteUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    public abstract class AbstractInsertDataService : IPreInsertDataService
    {
        protected Dictionary<string, FormMetadata> _dctMetaDataCache;
        /// <summary>
        /// Execute clears and returns this same instance, so a list a caller kept from an earlier
        /// run is emptied by the next run.
        /// </summary>
        protected List<ExecuteResult> _results;
        protected Dictionary<string, List<IPreInsertData>> _gatherPreData;
		
		public AbstractInsertDataService() {
            _gatherPreData = new Dictionary<string, List<IPreInsertData>>();
            _dctMetaDataCache = new Dictionary<string, FormMetadata>();
            _results = new List<ExecuteResult>();
        }
		
		/// <summary>
        /// 产生数据的主方法，由各数据服务管理类来实现
        /// </summary>
        public virtual IEnumerable<IPreInsertData> Generate(Context ctx, FormMetadata metaData, int iLocaleId){
            // The base returns null, not an empty sequence.
            return null;
        }
		/// <summary>
        /// 执行数据更新的主方法
        /// </summary>
        /// <param name="bAddNotExistsData">是否自动添加不存在的数据ID</param>
        public List<ExecuteResult> Execute(Context ctx, bool bAddNotExistsData) {
            _results.Clear();
            BeforeExecuteUpdate(ctx, bAddNotExistsData);
            List<IPreInsertData> lstPreData = GetGatherPreData(ctx, _gatherPreData);
            // A failing item does not stop the loop. Its message and stack trace become an error
            // result, together with the item's details.
            foreach (IPreInsertData data in lstPreData) {
                try {
                    ExecuteUpdate(ctx, data, bAddNotExistsData);
                }
                catch (Exception ex) {
                    AddExecuteResult(ex.Message + "\r\n" + ex.StackTrace, true, data);
                }
            }
            // Emptying the list means that a second Execute with no new Gather calls applies
            // nothing.
            lstPreData.Clear();
            return _results;
        }

        protected virtual void BeforeExecuteUpdate(Context ctx, bool bAddNotExistsData) {



        }

        /// <summary>
        /// 唯一方式创建对象的名称。如：ActionResults,Button等
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public string PreInsertDataName(Context ctx) {
            // Even this read stores an empty list for the database when none existed. Only the
            // first item's type name is returned, and an empty list gives an empty string.
            List<IPreInsertData> lstPreData = GetGatherPreData(ctx, _gatherPreData);
            if (ListUtils.IsEmpty(lstPreData)) {
                return "";
            }
            return lstPreData[0].GetType().Name;
        }
		
        /// <summary>
        /// 创建数据对象数组
        /// </summary>
        public virtual void Gather(Context ctx, IPreInsertData needInsertPredata) {
            // Incomplete items are dropped silently and never reach AfterGatherPreData.
            if (!needInsertPredata.IsCompletedData()) {
                return;
            }
            List<IPreInsertData> lstPreData = GetGatherPreData(ctx, _gatherPreData);


            #region 比对内容与主键判断，增量更新，以最后更改的对象设置覆盖先更改的设置的对象
            bool bSuitAddData = true;
            Gather(lstPreData, needInsertPredata, ref bSuitAddData);
            // The hook runs only when the item was added, which is always the case for items with
            // no Id.
            if (bSuitAddData) {
                AfterGatherPreData(ctx, needInsertPredata);
            }
            #endregion

        }
        /// <summary>
        /// Items without an Id are appended without any check. Otherwise the list is scanned from
        /// the end for items of the same full type that Equals the incoming one. Example: a match
        /// with no stamp, or one stamped earlier, is removed and the incoming item is appended. A
        /// match stamped at the same time or later ends the scan, and the incoming item is dropped.
        /// </summary>
        protected void Gather(List<IPreInsertData> gatherPreData, IPreInsertData needInsertPredata, ref bool bSuitAddData) {
            if (StringUtils.IsEmpty(needInsertPredata.Id)) {
                //无ID信息的数据直接添加到待插入数据中
                gatherPreData.Add(needInsertPredata);
                return;
            }

            for (int i = gatherPreData.Count - 1; i >= 0; i--) {
                var PreInsertData = gatherPreData[i];
                if ((PreInsertData.GetType().FullName.Equals(needInsertPredata.GetType().FullName)) && PreInsertData.Equals(needInsertPredata)) {
                    // An unstamped incoming item takes this branch for every match, so nothing is
                    // removed and the item is not added.
                    if (StringUtils.IsEmpty(needInsertPredata.CDT)) {
                        bSuitAddData = false;
                    }
                    else if (StringUtils.IsEmpty(PreInsertData.CDT)) {
                        gatherPreData.Remove(PreInsertData);
                    }
                    else if (DateTime.Parse(needInsertPredata.CDT) > DateTime.Parse(PreInsertData.CDT)) {
                        gatherPreData.Remove(PreInsertData);
                    }
                    else {
                        bSuitAddData = false;
                        break;
                    }
                }
            }
            if (bSuitAddData) {
                gatherPreData.Add(needInsertPredata);
            }
        }

        protected virtual void AfterGatherPreData(Context ctx, IPreInsertData needInsertPredata) {

        }

        /// <summary>
        /// 取预置数据中的集合类成员
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Dictionary<string, IEnumerable<IPreInsertData>> GetPreDataCollectionItem(IPreInsertData data) {
            // Keeps the public properties marked directly with CollectionPropertyAttribute whose
            // type is assignable to IEnumerable<IPreInsertData>, and maps each property name to
            // its collection. Null or empty collections are left out.
            Dictionary<string, IEnumerable<IPreInsertData>> dctValue = new Dictionary<string, IEnumerable<IPreInsertData>>();
            Type type = data.GetType();
            IEnumerable<IPreInsertData> lstPropertyValue;
            foreach (var p in type.GetProperties()) {
                if (p.PropertyType.IsPublic && p.IsDefined(typeof(CollectionPropertyAttribute), false)
                    && (typeof(IEnumerable<IPreInsertData>).IsAssignableFrom(p.PropertyType))) {
                    lstPropertyValue = type.GetProperty(p.Name).GetValue(data, null) as IEnumerable<IPreInsertData>;
                    if (ListUtils.IsEmpty(lstPropertyValue)) {
                        continue;
                    }
                    dctValue.Add(p.Name, lstPropertyValue);
                }
            }
            return dctValue;
        }

        private void SetPreDataCollectionItem(string member, IPreInsertData data, object value) {
            Type type = data.GetType();
            // The value must be assignable to the property's type, or SetValue throws.
            type.GetProperty(member).SetValue(data, value, null);
        }

        /// <summary>
        /// 根据传入数据，处理已经存在内存中数据对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="needInsertPredata"></param>
        /// <param name="currCollectionData"></param>
        private void ProcesstGatherPreDataByCurrentData(Context ctx, IPreInsertData needInsertPredata, IPreInsertData currCollectionData) {
            List<IPreInsertData> lstPreData = GetGatherPreData(ctx, _gatherPreData);
            Dictionary<string, IEnumerable<IPreInsertData>> dctCollectionValue;
            IEnumerable<IPreInsertData> enumerable;
            List<IPreInsertData> guessList;
            // For each gathered item of needInsertPredata's full type, every collection property
            // whose first element has currCollectionData's type is copied to a new list. That list
            // is merged with currCollectionData by CompareByCData and stored back. Only the first
            // element's type is checked.
            foreach (var predata in lstPreData) {
                if ((predata.GetType().FullName.Equals(needInsertPredata.GetType().FullName))) {
                    dctCollectionValue = GetPreDataCollectionItem(predata);
                    foreach (var member in dctCollectionValue.Keys) {
                        enumerable = dctCollectionValue[member];
                        if (ListUtils.IsEmpty(enumerable)) {
                            continue;
                        }
                        if (enumerable.FirstOrDefault().GetType().FullName.Equals(currCollectionData.GetType().FullName)) {
                            guessList = enumerable.ToList();
                            CompareByCData(guessList, currCollectionData);
                            SetPreDataCollectionItem(member, predata, guessList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same merge as Gather, but with the first two checks swapped: an unstamped
        /// cached match is removed even when the incoming item is also unstamped. Example: if both
        /// are unstamped, the cached one is removed and the incoming one appended. No type check is
        /// made here.
        /// </summary>
        private void CompareByCData(List<IPreInsertData> collectionValue, IPreInsertData data) {
            bool bSuitAddData = true;
            IPreInsertData dataInCache = null;
            for (int index = collectionValue.Count - 1; index >= 0; index--) {
                dataInCache = collectionValue[index];
                if (dataInCache.Equals(data)) {
                    if (StringUtils.IsEmpty(dataInCache.CDT)) {
                        collectionValue.Remove(dataInCache);
                    }
                    else if (StringUtils.IsEmpty(data.CDT)) {
                        bSuitAddData = false;
                    }
                    else if (DateTime.Parse(data.CDT) > DateTime.Parse(dataInCache.CDT)) {
                        collectionValue.Remove(dataInCache);
                    }
                    else {
                        bSuitAddData = false;
                        break;
                    }
                }
            }
            if (bSuitAddData) {
                collectionValue.Add(data);
            }
        }

        /// <summary>
        /// 整个种类服务中的数据清除
        /// </summary>
        public virtual List<ExecuteResult> Clear(Context ctx) {
            return _results;
        }

        protected List<IPreInsertData> GetGatherPreData(Context ctx, Dictionary<string, List<IPreInsertData>> gatherPreData) {
            List<IPreInsertData> lstPreData = null;
            // A missing key leaves lstPreData null, and a new list is then stored, so callers
            // always get a list they can add to.
            gatherPreData.TryGetValue(ctx.DBId, out lstPreData);
            if (lstPreData == null) {
                lstPreData = new List<IPreInsertData>();
                gatherPreData[ctx.DBId] = lstPreData;
            }
            return lstPreData;
        }

        public virtual List<ExecuteResult> ExecuteUpdate(Context ctx, IPreInsertData data, bool bAddNotExistsData) {
            return _results;
        }

       

        protected bool IsMultiLanguageObject(IPreInsertData data) {
            if (typeof(AbstractPreInsertData_L).IsAssignableFrom(data.GetType())) {
                return true;
            }
            return false;
        }

        protected bool IsGenerateMultiLanguageObject(int iLocaleId) {
            // A locale of 0 means no multilingual objects are generated. Any other value, even a
            // negative one, means they are.
            if (iLocaleId == 0) {
                return false;
            }
            return true;
        }


        protected void AddExecuteResult(string message, bool isError = false, IPreInsertData data = null) {
            // When an item is given, a localized detail label and the item's serialized form
            // follow the message. A non-empty Path is placed in front, and each part sits on its
            // own line.
            if (data != null) {
                message = message + "\r\n" +
                    ResManager.LoadKDString("详细数据：", "002024030011797", SubSystemType.BOS) + "\r\n" + data.SerializeToString();
                if (!StringUtils.IsEmpty(data.Path)) {
                    message = data.Path + "\r\n" + message;
                }
            }
            this._results.Add(new ExecuteResult() { Message = message, IsError = isError });
        }

        protected List<IPreInsertData> CreateListPreDataStruct(IPreInsertData data) {
            // A null item gives an empty list. Otherwise the current local time, as
            // current-culture text, becomes the item's stamp, so in the CDT comparisons above the
            // item counts as newer than items stamped earlier.
            if (data == null) {
                return new List<IPreInsertData>();
            }
            data.CDT = DateTime.Now.ToString();
            return new List<IPreInsertData>() { data };
        }
		

    }
}
