/*
 * Converts allocation requests between the string-keyed parameter objects defined here and the
 * AllocateParameter used by the allocation operation. It also splits batch requests into per-page
 * requests and keeps a per-thread session cache for one allocation run. In one direction the
 * converters read optional values such as AllocateLogId, DestOrgName, AllocateUserId and
 * InheritPath from the Parameters dictionary, and in the other they write them back, so both sides
 * must use the same key strings. Run ways travel as letter codes and are turned back into
 * AllocationRunWay by CovnertRunWay. An AllocationSessionScope opened on a thread shares one
 * AllocationSession with any scope nested inside it until the outermost scope is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Util;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;

namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// 分配参数列表
    /// </summary>
    public static class AllocationParameterExtend
    {
        /// <summary>
        /// Builds an AllocateParameter for an allocation from the info object; optional values
        /// missing from Parameters fall back to 0 or an empty string. The run way letter comes from
        /// AllocatedUtils.ConvertRunWayString, and CreateTime is stamped with the local time of
        /// this call, not with any CreateTime entry carried in Parameters.
        /// </summary>
        public static AllocateParameter ConvertAllocateParameter(this AllocationParameterInfo allocationParameterInfo)
        {
            // Boxes each string key into object because AllocateParameter.PkId is a List<object>;
            // the values stay strings. Select throws ArgumentNullException if PkIds was never set.
            List<object> pkIds = allocationParameterInfo.PkIds.Select(c => { var reV = c; return (object)reV; }).ToList();
            int allocateLogId = 0;
            string destOrgName = string.Empty;
            int allocateUserId = 0;
            string inheritPath = string.Empty;
            // Keys are matched by the dictionary's comparer; with the default one the constructor
            // creates, matching is case-sensitive, so "allocatelogid" would not be found.
            if (allocationParameterInfo.Parameters.ContainsKey("AllocateLogId"))
            {
                // int.Parse throws when the entry is present but not an integer, for example
                // "12a", or when it is null.
                allocateLogId = int.Parse(allocationParameterInfo.Parameters["AllocateLogId"]);
            }
            if (allocationParameterInfo.Parameters.ContainsKey("DestOrgName"))
            {
                destOrgName = allocationParameterInfo.Parameters["DestOrgName"];
            }
            if (allocationParameterInfo.Parameters.ContainsKey("AllocateUserId"))
            {
                allocateUserId = int.Parse(allocationParameterInfo.Parameters["AllocateUserId"]);
            }
            if (allocationParameterInfo.Parameters.ContainsKey("InheritPath"))
            {
                inheritPath = allocationParameterInfo.Parameters["InheritPath"];
            }
            // InheritPath from the property goes to the constructor, but the initializer then
            // assigns InheritPath from the Parameters entry, so after construction the property
            // holds the dictionary value, or an empty string when the key is absent.
            AllocateParameter result = new AllocateParameter(allocationParameterInfo.BaseDataBusinessInfo, allocationParameterInfo.InheritPath, allocationParameterInfo.CreateOrgId, BOSEnums.Enu_AllocateType.Allocate, "Allocate")
            {
                AutoSubmitAndAudit = allocationParameterInfo.IsAutoSubmitAndAudit,
                CreateTime = DateTime.Now,
                DestOrgId = allocationParameterInfo.DestOrgId,
                DestOrgName = destOrgName,
                PkId = pkIds,
                OperationNumber = allocationParameterInfo.OperationNumber,
                RunWay = AllocatedUtils.ConvertRunWayString(allocationParameterInfo.AllocationRunWay),
                IsLogResult = allocationParameterInfo.IsLogResult,
                AllocateLogId = allocateLogId,
                AllocateUserId = allocateUserId,
                InheritPath = inheritPath
            };
            return result;
        }

        /// <summary>
        /// Same mapping for a cancel request, except that the constructor receives an empty inherit
        /// path and AutoSubmitAndAudit is fixed; the allocate type and the "Allocate" argument are
        /// the same as for an allocation.
        /// </summary>
        public static AllocateParameter ConvertAllocateParameter(this CancelAllocationParameterInfo cancelAllocationParameterInfo)
        {
            List<object> pkIds = cancelAllocationParameterInfo.PkIds.Select(c => { var reV = c; return (object)reV; }).ToList();
            //布尔型没有取消分配参数， 默认为 false
            int allocateLogId = 0;
            string destOrgName = string.Empty;
            int allocateUserId = 0;
            string inheritPath = string.Empty;
            if (cancelAllocationParameterInfo.Parameters.ContainsKey("AllocateLogId"))
            {
                allocateLogId = int.Parse(cancelAllocationParameterInfo.Parameters["AllocateLogId"]);
            }
            if (cancelAllocationParameterInfo.Parameters.ContainsKey("DestOrgName"))
            {
                destOrgName = cancelAllocationParameterInfo.Parameters["DestOrgName"];
            }
            if (cancelAllocationParameterInfo.Parameters.ContainsKey("AllocateUserId"))
            {
                allocateUserId = int.Parse(cancelAllocationParameterInfo.Parameters["AllocateUserId"]);
            }
            if (cancelAllocationParameterInfo.Parameters.ContainsKey("InheritPath"))
            {
                inheritPath = cancelAllocationParameterInfo.Parameters["InheritPath"];
            }
            AllocateParameter result = new AllocateParameter(cancelAllocationParameterInfo.BaseDataBusinessInfo, "", cancelAllocationParameterInfo.CreateOrgId, BOSEnums.Enu_AllocateType.Allocate, "Allocate")
            {
                AutoSubmitAndAudit = false,
                CreateTime = DateTime.Now,
                DestOrgId = cancelAllocationParameterInfo.DestOrgId,
                DestOrgName = destOrgName,
                PkId = pkIds,
                OperationNumber = cancelAllocationParameterInfo.OperationNumber,
                RunWay = AllocatedUtils.ConvertRunWayString(cancelAllocationParameterInfo.AllocationRunWay),
                IsLogResult = cancelAllocationParameterInfo.IsLogResult,
                AllocateLogId = allocateLogId,
                AllocateUserId = allocateUserId,
                InheritPath = inheritPath
            };
            return result;
        }
        
        /// <summary>
        /// Reverse of the cancel conversion. PkId objects become strings through ToString, and the
        /// target organizations are expanded by GetDestOrgIds, which also reads ids out of a JSON
        /// DestOrgName. IsLogResult is set to true whatever the source says. Values are also
        /// written into Parameters as strings so ConvertAllocateParameter can read them back; the
        /// Add calls cannot collide because the base constructor starts with an empty dictionary.
        /// </summary>
        public static CancelAllocationParameterInfo ConvertCaAllocationParameterInfo(AllocateParameter allocateParameter)
        {
            // A null element in PkId throws here on ToString.
            List<string> pkIds = allocateParameter.PkId.Select(c => c.ToString()).ToList();
            long[] destOrgIds = GetDestOrgIds(allocateParameter);
            CancelAllocationParameterInfo allocationParameterInfo = new CancelAllocationParameterInfo(allocateParameter.BusinessInfo)
            {
                CreateOrgId = allocateParameter.CreateOrgId,
                DestOrgId = allocateParameter.DestOrgId,
                DestOrgIds = destOrgIds,
                IsLogResult = true,
                PkIds = pkIds,
                AllocationRunWay = AllocationRunWayExtend.CovnertRunWay(allocateParameter.RunWay),
                AllocateLogId = allocateParameter.AllocateLogId,
                InheritPath = allocateParameter.InheritPath,
                OperationNumber = allocateParameter.OperationNumber
            };
            allocationParameterInfo.Parameters.Add("AllocateUserId", allocateParameter.AllocateUserId.ToString());
            // CreateTime is carried as text to the second, so any fraction of a second is lost in
            // Parameters.
            allocationParameterInfo.Parameters.Add("CreateTime", allocateParameter.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            allocationParameterInfo.Parameters.Add("AllocateLogId", allocateParameter.AllocateLogId.ToString());
            allocationParameterInfo.Parameters.Add("DestOrgName", allocateParameter.DestOrgName);
            allocationParameterInfo.Parameters.Add("InheritPath", allocateParameter.InheritPath);
            return allocationParameterInfo;
        }        

        /// <summary>
        /// Reverse of the allocation conversion, carrying IsAutoSubmitAndAudit over. Unlike the
        /// cancel variant it writes no DestOrgName entry, so passing the result back through
        /// ConvertAllocateParameter gives an empty DestOrgName, although ids parsed from a JSON
        /// DestOrgName are already in DestOrgIds.
        /// </summary>
        public static AllocationParameterInfo ConvertAllocationParameterInfo(AllocateParameter allocateParameter)
        {
            List<string> pkIds = allocateParameter.PkId.Select(c => c.ToString()).ToList();
            long[] destOrgIds = GetDestOrgIds(allocateParameter);
            AllocationParameterInfo allocationParameterInfo = new AllocationParameterInfo(allocateParameter.BusinessInfo)
            {
                CreateOrgId = allocateParameter.CreateOrgId,
                DestOrgId = allocateParameter.DestOrgId,
                DestOrgIds = destOrgIds,
                IsAutoSubmitAndAudit = allocateParameter.AutoSubmitAndAudit,
                IsLogResult = true,
                PkIds = pkIds,
                AllocationRunWay = AllocationRunWayExtend.CovnertRunWay(allocateParameter.RunWay),
                AllocateLogId = allocateParameter.AllocateLogId,
                InheritPath = allocateParameter.InheritPath,
                OperationNumber = allocateParameter.OperationNumber                
            };
            allocationParameterInfo.Parameters.Add("AllocateUserId", allocateParameter.AllocateUserId.ToString());
            allocationParameterInfo.Parameters.Add("CreateTime", allocateParameter.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            allocationParameterInfo.Parameters.Add("AllocateLogId", allocateParameter.AllocateLogId.ToString());
            allocationParameterInfo.Parameters.Add("InheritPath", allocateParameter.InheritPath);            
            return allocationParameterInfo;
        }

        /// <summary>
        /// Splits one batch request into many: key ids are paged by PKIdCount, target organizations
        /// by OrgCount, and one request is produced for each pair of a key page and an organization
        /// page. For example, if the keys fall into 2 pages and the organizations into 3, the
        /// result holds 6 requests, grouped by key page. It returns empty at once only when both
        /// page sizes are zero or less; if just one is, that size is still handed to the paging
        /// helper.
        /// </summary>
        public static List<AllocationParameterInfo> ConvertAllocationParameterInfos(BatchAllocationParameterInfo batchAllocationParameterInfo)
        {
            List<AllocationParameterInfo> allocationParameterInfos = new List<AllocationParameterInfo>();
            if (batchAllocationParameterInfo.OrgCount <= 0 && batchAllocationParameterInfo.PKIdCount <= 0)
            {
                return allocationParameterInfos;
            }
            // Target organizations come from the batch's own GetDestOrgIds, so an empty result
            // there, or an empty key list, yields no requests.
            List<long> destOrgIds = batchAllocationParameterInfo.GetDestOrgIds();
            if (ListUtils.IsEmpty(destOrgIds) || ListUtils.IsEmpty(batchAllocationParameterInfo.PkIds))
            {
                return allocationParameterInfos;
            }
            int orgCount = batchAllocationParameterInfo.OrgCount;
            int pkIdCount = batchAllocationParameterInfo.PKIdCount;
            List<string> pkIds = batchAllocationParameterInfo.PkIds;
            List<List<long>> pagingOrgIds = PagingUtils.PagingList(destOrgIds, orgCount);
            List<List<string>> pagingPkIds = PagingUtils.PagingList(pkIds, pkIdCount);
            foreach (List<string> tempPkIds in pagingPkIds)
            {
                foreach (List<long> tempOrgIds in pagingOrgIds)
                {
                    // A request is obtained from the batch for every pair and then given its page.
                    // The same tempPkIds list instance is assigned to each request in one outer
                    // iteration, so changing one request's PkIds in place changes the others built
                    // from that key page.
                    AllocationParameterInfo tempAllocationParameterInfo = batchAllocationParameterInfo.GetAllocationParameterInfo();
                    tempAllocationParameterInfo.PkIds = tempPkIds;
                    tempAllocationParameterInfo.DestOrgIds = tempOrgIds.ToArray();
                    allocationParameterInfos.Add(tempAllocationParameterInfo);
                }
            }
            return allocationParameterInfos;
        }

        /// <summary>
        /// Cancel counterpart of the batch split. It pages the DestOrgIds array as given, so ids
        /// are not merged with any single target id or deduplicated first, and an empty array
        /// yields no requests.
        /// </summary>
        public static List<CancelAllocationParameterInfo> ConvertCancelAllocationParameterInfos(BatchCancelAllocationParameterInfo batchAllocationParameterInfo)
        {
            List<CancelAllocationParameterInfo> allocationParameterInfos = new List<CancelAllocationParameterInfo>();
            if (batchAllocationParameterInfo.OrgCount <= 0 && batchAllocationParameterInfo.PKIdCount <= 0)
            {
                return allocationParameterInfos;
            }
            if (ListUtils.IsEmpty(batchAllocationParameterInfo.DestOrgIds) || ListUtils.IsEmpty(batchAllocationParameterInfo.PkIds))
            {
                return allocationParameterInfos;
            }
            
            long[] destOrgIds = batchAllocationParameterInfo.DestOrgIds;
            int orgCount = batchAllocationParameterInfo.OrgCount;
            int pkIdCount = batchAllocationParameterInfo.PKIdCount;
            List<string> pkIds = batchAllocationParameterInfo.PkIds;
            List<List<long>> pagingOrgIds = PagingUtils.PagingList<long>(destOrgIds, orgCount);
            List<List<string>> pagingPkIds = PagingUtils.PagingList<string>(pkIds, pkIdCount);
            foreach (List<string> tempPkIds in pagingPkIds)
            {
                foreach (List<long> tempOrgIds in pagingOrgIds)
                {
                    CancelAllocationParameterInfo tempAllocationParameterInfo = batchAllocationParameterInfo.GetAllocationParameterInfo();
                    tempAllocationParameterInfo.PkIds = tempPkIds;
                    tempAllocationParameterInfo.DestOrgIds = tempOrgIds.ToArray();
                    allocationParameterInfos.Add(tempAllocationParameterInfo);
                }
            }
            return allocationParameterInfos;
        }
        /// <summary>
        /// 获取目标组织ids
        /// </summary>
        public static long[] GetDestOrgIds(AllocateParameter allocateParameter)
        {
            // Collects ids into a set, so an id given both as DestOrgId and inside DestOrgName
            // appears once; a DestOrgId of zero or less is ignored. Callers should not depend on
            // the order of the returned ids.
            HashSet<long> destOrgIds = new HashSet<long>();
            if (allocateParameter.DestOrgId > 0)
            {
                destOrgIds.Add(allocateParameter.DestOrgId);
            }
            // Any '{' in DestOrgName triggers JSON parsing, whose keys are taken as organization
            // ids. Example: DestOrgId 100 with DestOrgName {"100":"A","200":"B"} gives the ids 100
            // and 200, while a plain name such as "Branch" adds nothing.
            if (allocateParameter.DestOrgName != null && allocateParameter.DestOrgName.Length > 0 && allocateParameter.DestOrgName.Contains("{"))
            {
                // 解决下拉式分配，目标组织多选时的ids
                JSON.JSONObject jsonObject = JSON.JSONObject.Parse(allocateParameter.DestOrgName);
                foreach (string destOrgId in jsonObject.Keys)
                {
                    // Convert.ToInt64 throws FormatException if a key is not a number.
                    long longDestOrgId = Convert.ToInt64(destOrgId); 
                    destOrgIds.Add(longDestOrgId);
                }
            }
            return destOrgIds.ToArray();
        }
    }

    #region AllocationParameterInfos
    /// <summary>
    /// 基础资料分配参数对象
    /// </summary>
    [Serializable()]
    public class BaseAllocationParameterInfo
    {
        /// <summary>
        /// Every request starts with logging on and an empty Parameters dictionary; PkIds stays
        /// null until the caller sets it, and the converters above call Select on it.
        /// </summary>
        public BaseAllocationParameterInfo(BusinessInfo baseDataBusinessInfo)
        {
            this.BaseDataBusinessInfo = baseDataBusinessInfo;
            this.IsLogResult = true;
            this.Parameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// 基础资料实体业务对象
        /// </summary>
        public BusinessInfo BaseDataBusinessInfo
        { get; set; }
        /// <summary>
        /// 主键集合
        /// </summary>
        public List<string> PkIds
        { get; set; }

        /// <summary>
        /// 记录日志开关
        /// </summary>
        public bool IsLogResult
        { get; set; }

        /// <summary>
        /// DB消息
        /// </summary>
        public bool IsSendResultMessage
        { get; set; }

        /// <summary>
        /// 日志标识ID
        /// </summary>
        public int AllocateLogId
        { get; set; }
        /// <summary>
        /// 继承路径-用于传递链路追踪
        /// </summary>
        public string InheritPath
        { get; set; }
        /// <summary>
        /// 操作标识-用于标识当前操作
        /// </summary>
        public string OperationNumber
        { get; set; }

        /// <summary>
        /// 分配的运行环境
        /// </summary>
        public AllocationRunWay AllocationRunWay
        { get; set; }

        /// <summary>
        /// Carries optional values as strings under the key names the converters use:
        /// AllocateLogId, AllocateUserId, DestOrgName, InheritPath and CreateTime. The
        /// AllocateLogId and AllocateUserId entries must parse as int when converted back to an
        /// AllocateParameter.
        /// </summary>
        public Dictionary<string, string> Parameters
        { get; set; }
    }

    /// <summary>
    /// 基础资料分配对象
    /// </summary>
    [Serializable()]
    public class AllocationParameterInfo : BaseAllocationParameterInfo
    {
        public AllocationParameterInfo(BusinessInfo baseDataBusinessInfo) : base(baseDataBusinessInfo)
        {
            this.CreateOrgId = 0;
        }
        public AllocationParameterInfo(BusinessInfo baseDataBusinessInfo, long createOrgId) : base(baseDataBusinessInfo)
        {
            this.CreateOrgId = createOrgId;
        }
        /// <summary>
        /// 操作组织ID，为0时不控制
        /// </summary>
        public long CreateOrgId
        { get; set; }

        /// <summary>
        /// 目标组织ID集合
        /// </summary>
        public long[] DestOrgIds
        {
            get;
            set;
        }

        /// <summary>
        /// 目标组织ID
        /// </summary>
        public long DestOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 是否分配后操作自动多级审批
        /// </summary>
        public bool IsAutoSubmitAndAudit
        { get; set; }

        /// <summary>
        /// Merges DestOrgIds and DestOrgId into one list without duplicates. A DestOrgId of zero or
        /// less is skipped, while DestOrgIds entries are taken as they are, zero included. Example:
        /// DestOrgIds {5, 7, 5} with DestOrgId 7 gives two ids, 5 and 7. A null array counts as
        /// empty.
        /// </summary>
        public List<long> GetDestOrgIds()
        {
            HashSet<long> destOrgIds = new HashSet<long>();
            if (DestOrgIds != null && DestOrgIds.Length > 0)
            {
                foreach (long destOrgId in DestOrgIds)
                {
                    if (!destOrgIds.Contains(destOrgId))
                    {
                        destOrgIds.Add(destOrgId);
                    }
                }
            }
            if (DestOrgId > 0)
            {
                if (!destOrgIds.Contains(DestOrgId))
                {
                    destOrgIds.Add(DestOrgId);
                }                
            }
            return destOrgIds.ToList();
        }
    }

    public static class AllocationRunWayExtend
    {
        /// <summary>
        /// Maps a run way to its one-letter code: Auto to A, NotAuto to M, Apply to P, and UnKnow
        /// or any other value to an empty string. CovnertRunWay reads that empty string back as
        /// NotAuto rather than UnKnow.
        /// </summary>
        public static string GetRunWayStatusString(AllocationRunWay allocationRunWay)
        {
            string strRunWay = string.Empty;
            switch (allocationRunWay)
            {
                case AllocationRunWay.UnKnow:
                    strRunWay = string.Empty; break;
                case AllocationRunWay.Auto:
                    strRunWay = "A"; break;
                case AllocationRunWay.NotAuto:
                    strRunWay = "M"; break;
                case AllocationRunWay.Apply:
                    strRunWay = "P"; break;
                default:
                    strRunWay = string.Empty; break;
            }
            return strRunWay;
        }

        /// <summary>
        /// Parses a run way letter, ignoring case, so "a" gives Auto. Null or empty input gives
        /// NotAuto, while any other text, such as "X", gives UnKnow.
        /// </summary>
        public static AllocationRunWay CovnertRunWay(string strRunWay)
        {
            AllocationRunWay allocationRunWay = AllocationRunWay.NotAuto;
            if (!string.IsNullOrEmpty(strRunWay))
            {
                switch (strRunWay.ToUpper())
                {
                    case "A":
                        allocationRunWay = AllocationRunWay.Auto; break;
                    case "M":
                        allocationRunWay = AllocationRunWay.NotAuto; break;
                    case "P":
                        allocationRunWay = AllocationRunWay.Apply; break;
                    default:
                        allocationRunWay = AllocationRunWay.UnKnow; break;
                }
            }
            return allocationRunWay;
        }
    }
    #endregion

    #region AllocationSession
    /// <summary>
    /// Holds one value per generic type for a single allocation session, keyed by
    /// typeof(T).FullName. The key comes from the type argument, not from the runtime type, so a
    /// value stored with SetValue&lt;object&gt;(x) is found only through GetValue&lt;object&gt;().
    /// </summary>
    public class AllocationSession : IDisposable, ICloneable
    {
        readonly KDDConcurrentDictionaryIgnoreCase<object> _cacheItems;

        public AllocationSession()
        {
            this._cacheItems = new KDDConcurrentDictionaryIgnoreCase<object>();
        }
        /// <summary>
        /// 以T.FullName为键，缓存一次上下文参数值
        /// </summary>
        public void SetValue<T>(T tValue)
        {
            Type type = typeof(T);
            string typefullName = type.FullName;
            object valueTemp = null;
            // An earlier value for the same type is removed before the add, so GetValue returns
            // what the last SetValue call stored for that type.
            if (this._cacheItems.TryGetValue(typefullName, out valueTemp))
            {
                this._cacheItems.TryRemove(typefullName, out valueTemp);
            }
            this._cacheItems.TryAdd(typefullName, tValue);
        }
        /// <summary>
        /// 以T.FullName为键，缓存一次上下文参数值
        /// </summary>
        public T GetValue<T>()
        {
            Type type = typeof(T);
            string typefullName = type.FullName;
            object valueTemp = null;
            // Returns default(T), for example null or 0, when nothing is stored for T. A stored
            // value casts back because each key is written only with a value of the type that
            // produced it.
            if (this._cacheItems.TryGetValue(typefullName, out valueTemp))
            {
                return (T)valueTemp;
            }
            return default(T);
        }

        /// <summary>
        /// 克隆一个上下文，只是简单复制内存Copy，不针对深层对象复制
        /// </summary>
        public AllocationSession CloneByReflection()
        {
            // Builds a new session with the same keys as this one.
            AllocationSession ctxClone = new AllocationSession();
            ICollection<string> keys = this._cacheItems.Keys;
            object value;
            foreach (string key in keys)
            {
                value = null;
                if (this._cacheItems.TryGetValue(key, out value))
                {
                    if (value is ICloneable)
                    {
                        (value as ICloneable).Clone();
                    }
                    else
                    {
                        ObjectUtils.CloneByReflection(value);
                    }
                    // The entry added to the copy is the value read from this session, so both
                    // sessions hold the same objects, and disposing either session disposes those
                    // shared values.
                    ctxClone._cacheItems.TryAdd(key, value);
                }
            }
            return ctxClone;
        }

        public void Dispose()
        {
            // Disposes each stored value that implements IDisposable, then empties the cache, so
            // afterwards GetValue returns default for every type.
            ICollection<string> keys = this._cacheItems.Keys;
            object value = null;
            foreach (string key in keys)
            {
                value = null;
                if (this._cacheItems.TryGetValue(key, out value))
                {
                    IDisposable disposableObj = value as IDisposable;
                    if (disposableObj != null)
                    {
                        disposableObj.Dispose();
                    }
                }
            }
            this._cacheItems.Clear();
        }

        /// <summary>
        /// ICloneable entry point; gives the same result as CloneByReflection.
        /// </summary>
        public object Clone()
        {
            return this.CloneByReflection();
        }
    }
    #endregion

    #region AllocationSessionScope
    /// <summary>
    /// 分配会话生命周期作用域
    /// </summary>
    public class AllocationSessionScope : IDisposable
    {
        /// <summary>
        /// Holds the owning scope for each thread. The first scope constructor creates it, and a
        /// null Value on a thread means no scope is open there.
        /// </summary>
        static System.Threading.ThreadLocal<AllocationSessionScope> _current;
        /// <summary>
        /// 获取当前分配会话作用域
        /// </summary>
        public static AllocationSessionScope Current
        {
            get
            {
                // Returns null on a thread that never opened a scope, and also on one whose
                // outermost scope has been disposed.
                if (_current != null && _current.IsValueCreated) { return _current.Value; }
                return null;
            }
        }
        /// <summary>
        /// 分配会话中下文对象
        /// </summary>
        public AllocationSession AllocationSession
        {
            get;
            private set;
        }
        /// <summary>
        /// The first scope on a thread becomes the owner and creates the session. A scope created
        /// while an owner is open on the same thread takes the owner's session instead, so nested
        /// code sees values set by outer code. Example: the outer scope's session gets
        /// SetValue&lt;string&gt;("x"), and an inner scope's session then returns "x" from
        /// GetValue&lt;string&gt;().
        /// </summary>
        public AllocationSessionScope()
        {
            if (_current == null) { _current = new System.Threading.ThreadLocal<AllocationSessionScope>(); }
            if (!_current.IsValueCreated || _current.Value == null)
            {
                _current.Value = this;
                this.AllocationSession = new AllocationSession();
            }
            else
            {
                this.AllocationSession = _current.Value.AllocationSession;
            }
        }
        public void Dispose()
        {
            // Only the owning, outermost scope disposes the session. It clears only this
            // thread's slot, so other threads keep their scopes.
            if (_current != null && object.ReferenceEquals(_current.Value, this))
            {
                _current.Value = null;
                if (this.AllocationSession != null)
                {
                    this.AllocationSession.Dispose();
                }
            }
            // Each scope drops its reference, so AllocationSession reads null after Dispose,
            // including on nested scopes whose shared session stays alive with the owner.
            this.AllocationSession = null;
        }
    }
    #endregion

    #region AllocationSyncParameterInfo
    /// <summary>
    /// 同步基础资料对象
    /// </summary>
    [Serializable()]
    public class AllocationSyncParameterInfo : BaseAllocationParameterInfo
    {
        /// <summary>
        /// Adds nothing beyond the base defaults of logging on and an empty Parameters dictionary.
        /// </summary>
        public AllocationSyncParameterInfo(BusinessInfo baseDataBusinessInfo) : base(baseDataBusinessInfo)
        {
        }
    }
    #endregion

    #region CancelAllocationParameterInfo
    /// <summary>
    /// 取消基础资料分配参数对象
    /// </summary>
    [Serializable()]
    public class CancelAllocationParameterInfo : BaseAllocationParameterInfo
    {
        public CancelAllocationParameterInfo(BusinessInfo baseDataBusinessInfo) : base(baseDataBusinessInfo)
        {
            this.CreateOrgId = 0;
        }
        public CancelAllocationParameterInfo(BusinessInfo baseDataBusinessInfo, long createOrgId) : base(baseDataBusinessInfo)
        {
            this.CreateOrgId = createOrgId;
        }

        /// <summary>
        /// 操作组织ID，为0时不控制
        /// </summary>
        public long CreateOrgId
        { get; set; }


        /// <summary>
        /// 目标组织ID集合
        /// </summary>
        public long[] DestOrgIds
        {
            get;
            set;
        }

        /// <summary>
        /// 目标组织ID
        /// </summary>
        public long DestOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike AllocationParameterInfo.GetDestOrgIds, this keeps duplicates and order, so
        /// DestOrgIds {5, 5} with DestOrgId 5 gives [5, 5, 5]. DestOrgId is appended last and only
        /// when it is greater than zero.
        /// </summary>
        public List<long> GetDestOrgIds()
        {
            List<long> destOrgIds = new List<long>();
            if (DestOrgIds != null && DestOrgIds.Length > 0)
            {
                destOrgIds.AddRange(DestOrgIds);
            }
            if (DestOrgId > 0)
            {
                destOrgIds.Add(DestOrgId);
            }
            return destOrgIds;
        }
    }
    #endregion
}
