/*
 * Keeps one print job's working state in the form view's session stores, with keys built from the
 * print job id. The job list is loaded lazily from either Session or ConcurrentSession. A plain
 * list of job items found there is wrapped into a single new job, and the store the list came from
 * becomes the target for later writes. Each scalar parameter is a lazily created ParamItem that
 * caches its value after the first successful read or any write, so repeated gets touch the
 * session only once. Writes go through SetSessionData and removals through RemoveSessionData or
 * ViewPrintUtils, and all of them take the same lock on the view whenever they touch Session.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 用于读取/存储打印过程/打印结果中用到的参数。所有Session/ConcurrentSession的读写请统一走该类。
    /// </summary>
    public class NotePrintParameterBase
    {
        /// <summary>
        /// Basis of every session key this object builds, for example job id "J1" gives keys such
        /// as "J1_StartPageIndex".
        /// </summary>
        public readonly string PrintJobId;
        /// <summary>
        /// View whose Session and ConcurrentSession hold all values; it is also the lock object for
        /// any Session access.
        /// </summary>
        public readonly IDynamicFormView View;

        /// <summary>
        /// Records where the job list was found or last written, so RemoveSessionPrintJob can
        /// delete it from that same store.
        /// </summary>
        private ViewSessionData _printJobSessionData;


        /// <summary>
        /// Cached job list. Null means it is not loaded yet or was not found, and the PrintJob
        /// getter queries the session again each time it is null.
        /// </summary>
        private List<PrintJob> _printJob;


        private ParamItem<bool> _printFromPreview;


        private ParamItem<int> _startPageIndex;


        private ParamItem<string> _printType;


        private ParamItem<int> _lastPageIndex;


        private ParamItem<JSONObject> _pageNumber;


        private ParamItem<bool> _singleBillPrint;


        private ParamItem<int> _singleBillPrintAllCount;


        private ParamItem<Dictionary<string, NotePrintActionInfo>> _printActionCountDict;


        private ParamItem<string> _lastSendBatchPagesId;

        /// <summary>
        /// 打印操作中选择的程序方案,只在表单中使用
        /// </summary>
        private ParamItem<string> _dataMethod;

        //用于存放扩展属性
        private ConcurrentDictionary<string, object> option;

        //数据存储类型
        private ViewSessionType SetSessionType = ViewSessionType.ConcurrentSession;


        /// <summary>
        /// Stores only the id and the view; nothing is read from the session until a property is
        /// first accessed.
        /// </summary>
        public NotePrintParameterBase(string printJobId, IDynamicFormView view)
        {
            this.PrintJobId = printJobId;
            this.View = view;
        }

        /// <summary>
        /// Looks up the job id in the session and returns null if it is absent. A stored
        /// List&lt;PrintJobItem&gt; is wrapped into one new PrintJob. A stored List&lt;PrintJob&gt;
        /// is used as it is, and a value of any other type yields null.
        /// </summary>
        private List<PrintJob> LoadPrintJob()
        {
            if (ViewPrintUtils.TryGetValueInSession(this.View, this.PrintJobId, out _printJobSessionData))
            {
                if (this._printJobSessionData.Value is List<PrintJobItem>)
                {
                    _printJob = new List<PrintJob>();
                    var tmpList = this._printJobSessionData.Value as List<PrintJobItem>;
                    if (tmpList != null && tmpList.Count > 0)
                    {
                        // For each item that has SelectRowIDs, SelectedEtyIds is rebuilt from that
                        // dictionary's values, so the selected entry ids always follow the map.
                        foreach (var item in tmpList)
                        {
                            if (item.SelectRowIDs != null)
                            {
                                item.SelectedEtyIds = item.SelectRowIDs.Values.ToList();
                            }
                        }
                    }
                    // The wrapping job gets a fresh GUID id, so its id differs from one load to
                    // the next.
                    var printJob = new PrintJob();
                    printJob.Id = Guid.NewGuid().ToString();
                    printJob.PrintJobItems = tmpList;
                    // An empty item list yields a job with a null FormId instead of failing.
                    var itemFirst = tmpList.FirstOrDefault();
                    printJob.FormId = itemFirst == null ? null : itemFirst.FormId;
                    this._printJob.Add(printJob);
                }
                else
                {
                    _printJob = this._printJobSessionData.Value as List<PrintJob>;
                }

                // Later SetSessionData and RemoveSessionData calls use the store the job came
                // from. Reading PrintJob before writing other parameters keeps them all in the
                // same store; before that, writes go to ConcurrentSession.
                this.SetSessionType = this._printJobSessionData.SessionType;
            }
            return _printJob;
        }

        /// <summary>
        /// 打印任务
        /// </summary>
        public List<PrintJob> PrintJob
        {
            // A null result is not cached, so every get after a miss queries the session again.
            get => this._printJob ?? this.LoadPrintJob();
            set
            {
                this._printJob = value;
                // Setting updates both the cache and the session record that is later used for
                // removal.
                this._printJobSessionData = SetSessionData(PrintJobId, value);
            }
        }

        /// <summary>
        /// 外部查询了Session里的打印Job，移除
        /// </summary>
        public bool RemoveSessionPrintJob()
        {
            // Removes from the recorded location when there is one. Otherwise it removes the job
            // id key from the current default store only.
            if (_printJobSessionData != null)
            {
                return ViewPrintUtils.TryRemoveValueInSession(View, _printJobSessionData);
            }

            return RemoveSessionData(this.PrintJobId);
        }


        /// <summary>
        /// 是否在预览页面发起打印
        /// </summary>
        public ParamItem<bool> PrintFromPreviewParam =>
            _printFromPreview ?? (_printFromPreview = new ParamItem<bool>(this,
                key: string.Format("{0}_PrintFromPreview", this.PrintJobId),
                defaultVal: false,
                packageFunc: o => o.Object2Bool()));

        /// <summary>
        /// 是否在预览页面发起打印
        /// </summary>
        public bool PrintFromPreview
        {
            // Returns false until a value is set or found in the session under
            // "<jobId>_PrintFromPreview"; Object2Bool converts whatever object is stored there.
            get => this.PrintFromPreviewParam.GetData();
            set => this.PrintFromPreviewParam.SetData(value);
        }


        /// <summary>
        /// 开始页码
        /// </summary>
        public ParamItem<int> StartPageIndexParam =>
            _startPageIndex ?? (_startPageIndex = new ParamItem<int>(this,
                key: string.Format("{0}_StartPageIndex", this.PrintJobId),
                defaultVal: 0,
                packageFunc: o => o.Object2Int()));

        /// <summary>
        /// 开始页码
        /// </summary>
        public int StartPageIndex
        {
            // Returns 0 when nothing is stored under "<jobId>_StartPageIndex".
            get => this.StartPageIndexParam.GetData();
            set => this.StartPageIndexParam.SetData(value);
        }

        /// <summary>
        /// 打印类型
        /// </summary>
        public ParamItem<string> PrintTypeParam =>
            _printType ?? (_printType = new ParamItem<string>(this,
                key: string.Format("{0}_PrintType", this.PrintJobId),
                defaultVal: null,
                packageFunc: o => o.Object2String()));

        /// <summary>
        /// 打印类型
        /// </summary>
        public string PrintType
        {
            // Returns null when nothing is stored; the stored object is converted with
            // Object2String.
            get => this.PrintTypeParam.GetData();
            set => this.PrintTypeParam.SetData(value);
        }

        /// <summary>
        /// 结束页码
        /// </summary>
        public ParamItem<int> LastPageIndexParam =>
            _lastPageIndex ?? (_lastPageIndex = new ParamItem<int>(this,
                key: $"{this.PrintJobId}_LastPageIndex",
                defaultVal: 0,
                packageFunc: o => o.Object2Int()));

        /// <summary>
        /// 结束页码
        /// </summary>
        public int LastPageIndex
        {
            // Returns 0 when nothing is stored; the key uses the same "<jobId>_" pattern as the
            // other parameters.
            get => this.LastPageIndexParam.GetData();
            set => this.LastPageIndexParam.SetData(value);
        }

        /// <summary>
        /// There is no packageFunc, so the stored object is cast straight to JSONObject. A value of
        /// another type under this key makes the cast throw, and the default is null.
        /// </summary>
        public ParamItem<JSONObject> PageNumberParam =>
            _pageNumber ?? (_pageNumber = new ParamItem<JSONObject>(this,
                string.Format("{0}_PageNumber", this.PrintJobId), null, null));

        public JSONObject PageNumber
        {
            get => this.PageNumberParam.GetData();
            set => this.PageNumberParam.SetData(value);
        }

        /// <summary>
        /// 是否单据体按行拆分打印
        /// </summary>
        public ParamItem<bool> SingleBillPrintParam =>
            _singleBillPrint ?? (_singleBillPrint = new ParamItem<bool>(this,
                string.Format("{0}_IsSingleBillPrint", this.PrintJobId),
                defaultVal: false,
                packageFunc: o => o.Object2Bool()));

        /// <summary>
        /// 是否单据体按行拆分打印
        /// </summary>
        public bool IsSingleBillPrint
        {
            // Returns false when nothing is stored under "<jobId>_IsSingleBillPrint".
            get => this.SingleBillPrintParam.GetData();
            set => this.SingleBillPrintParam.SetData(value);
        }

        /// <summary>
        /// 单据体按行拆分打印的单据数量
        /// </summary>
        public ParamItem<int> SingleBillPrintAllCountParam =>
            _singleBillPrintAllCount ?? (_singleBillPrintAllCount = new ParamItem<int>(this,
                $"{this.PrintJobId}_SingleBillPrintAllCount",
                packageFunc: o => o.Object2Int(),
                defaultVal: 0));

        /// <summary>
        /// 单据体按行拆分打印的单据数量
        /// </summary>
        public int SingleBillPrintAllCount
        {
            // Returns 0 when nothing is stored; the named arguments are given in a different order
            // but bind the same way as elsewhere.
            get => this.SingleBillPrintAllCountParam.GetData();
            set => this.SingleBillPrintAllCountParam.SetData(value);
        }

        /// <summary>
        /// 套打的打印次数
        /// </summary>
        public ParamItem<Dictionary<string, NotePrintActionInfo>> PrintActionCountDictParam =>
            _printActionCountDict ?? (_printActionCountDict = new ParamItem<Dictionary<string, NotePrintActionInfo>>(this,
                string.Format("{0}_PrintActionCountDict", this.PrintJobId), null, null));

        /// <summary>
        /// 套打的打印次数
        /// </summary>
        public Dictionary<string, NotePrintActionInfo> PrintActionCountDict
        {
            // The dictionary is cast directly with no converter, and is null when nothing is
            // stored.
            get => this.PrintActionCountDictParam.GetData();
            set => this.PrintActionCountDictParam.SetData(value);
        }

        /// <summary>
        /// 上次发往客户端同步生成套打HTML的WebPageId
        /// </summary>
        public ParamItem<string> LastSendBatchPagesIdParam =>
            _lastSendBatchPagesId ?? (_lastSendBatchPagesId = new ParamItem<string>(this,
                string.Format("{0}_LastSendBatchPagesIdParam", this.PrintJobId), null, null));

        /// <summary>
        /// 上次发往客户端同步生成套打HTML的WebPageId
        /// </summary>
        public string LastSendBatchPagesId
        {
            // The session key is "<jobId>_LastSendBatchPagesIdParam", including the Param suffix,
            // so any other reader must use the same spelling.
            get => this.LastSendBatchPagesIdParam.GetData();
            set => this.LastSendBatchPagesIdParam.SetData(value);
        }

        /// <summary>
        /// Unlike the other keys, the job id follows a "dataMethod_" prefix, for example
        /// "dataMethod_J1".
        /// </summary>
        public ParamItem<string> DataMethodParam =>
            _dataMethod ?? (_dataMethod = new ParamItem<string>(this,
                key: $"dataMethod_{this.PrintJobId}",
                defaultVal: null,
                packageFunc: o => o.Object2String()));

        public string DataMethod
        {
            get => this.DataMethodParam.GetData();
            set => this.DataMethodParam.SetData(value);
        }

        /// <summary>
        /// 保存Session
        /// </summary>
        protected ViewSessionData SetSessionData(string key, object value)
        {
            // Session is written under a lock on the view, which matches the lock ViewPrintUtils
            // takes when reading it; ConcurrentSession is written without a lock. Returns a record
            // of where the value went, or returns null and stores nothing for any other session
            // type.
            switch (this.SetSessionType)
            {
                case ViewSessionType.Session:
                    lock (this.View)
                    {
                        this.View.Session[key] = value;
                    }

                    return new ViewSessionData(this.SetSessionType, key, value);
                case ViewSessionType.ConcurrentSession:
                    this.View.ConcurrentSession[key] = value;
                    return new ViewSessionData(this.SetSessionType, key, value);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 清理Session
        /// </summary>
        protected bool RemoveSessionData(string key)
        {
            // Removes the key from the store selected by SetSessionType under the same locking
            // rule. Returns false if the key was absent or the type is neither store.
            switch (this.SetSessionType)
            {
                case ViewSessionType.Session:
                    lock (this.View)
                    {
                        return this.View.Session.Remove(key);
                    }
                case ViewSessionType.ConcurrentSession:
                    return this.View.ConcurrentSession.TryRemove(key, out _);
                default:
                    return false;
            }
        }


        /// <summary>
        /// 扩展属性
        /// </summary>
        public ConcurrentDictionary<string, object> Option
        {
            // Created on first access; the extension values it holds are not written to the
            // session.
            get
            {
                if (this.option == null)
                {
                    this.option = new ConcurrentDictionary<string, object>();
                }

                return this.option;
            }
        }

        #region 内部类
        /// <summary>
        /// 参数的get/set统一经过该类转发，在此处写缓存(SetData将覆盖缓存)以降低Session操作次数
        /// </summary>
        public class ParamItem<T>
        {
            /// <summary>
            /// Owning parameter object, which supplies the view and the store choice used for
            /// writes.
            /// </summary>
            private readonly NotePrintParameterBase _parameter;
            private readonly string _key;

            /// <summary>
            /// Location of the last successful read or write, so RemoveData can target the same
            /// store.
            /// </summary>
            private ViewSessionData _sessionData;
            /// <summary>
            /// Becomes true once a value is read from the session or set. A miss leaves it false,
            /// so the next GetData checks the session again.
            /// </summary>
            private bool _hasVal;
            private T _data;
            private readonly T _defaultVal;

            /// <summary>
            /// Optional converter from the raw stored object to T; when it is null, the raw object
            /// is cast instead.
            /// </summary>
            private readonly Func<object, T> _packageFunc;

            /// <summary>
            /// get：优先试着读缓存。缓存没有则试着读Session
            /// </summary>
            public ParamItem(NotePrintParameterBase param, string key, T defaultVal,
                Func<object, T> packageFunc)
            {
                // Nothing is read here; the session is first touched by GetData or
                // TryGetSessionVal.
                this._parameter = param;
                this._key = key;
                this._defaultVal = defaultVal;
                this._packageFunc = packageFunc;
            }

            /// <summary>
            /// Example with StartPageIndex and nothing stored: the first GetData misses and returns
            /// the default 0. After 5 is stored under the key, the next GetData finds and caches 5,
            /// and later calls return 5 without touching the session.
            /// </summary>
            public T GetData()
            {
                if (!_hasVal)
                {
                    _hasVal = TryGetValueInSessionInner(out _sessionData, out _data);
                }

                if (!_hasVal)
                {
                    return this._defaultVal;
                }

                return this._data;
            }

            public void SetData(T value)
            {
                // The cache is updated before the session write, so this instance returns the
                // value even if SetSessionData stored nothing.
                this._hasVal = true;
                this._data = value;
                this._sessionData = this._parameter.SetSessionData(this._key, value);
            }

            /// <summary>
            /// Reads the session directly, without using or updating the cache; the result is
            /// default(T) when the key is absent.
            /// </summary>
            public bool TryGetSessionVal(out T result)
            {
                return TryGetValueInSessionInner(out _, out result);
            }

            /// <summary>
            /// ViewPrintUtils checks ConcurrentSession first and then Session. With no packageFunc,
            /// a stored null makes the cast throw when T is a value type.
            /// </summary>
            private bool TryGetValueInSessionInner(out ViewSessionData sessionData, out T result)
            {
                if (ViewPrintUtils.TryGetValueInSession(this._parameter.View, this._key, out sessionData))
                {
                    if (_packageFunc != null)
                    {
                        result = _packageFunc(sessionData.Value);
                    }
                    else
                    {
                        result = (T)sessionData.Value;
                    }

                    return true;
                }

                result = default;
                return false;
            }

            /// <summary>
            /// Removes from the recorded location if there is one, otherwise by key from the
            /// default store; the in-memory cache of this instance is left as it is.
            /// </summary>
            public bool RemoveData()
            {
                if (_sessionData != null)
                {
                    return ViewPrintUtils.TryRemoveValueInSession(_parameter.View, _sessionData);
                }

                return _parameter.RemoveSessionData(this._key);
            }
        }
        #endregion
    }
}
