/*
 * Keeps the performance transactions that are open on the current thread, each stored under two
 * keys: its id string and its concrete type. A thread therefore holds at most one live transaction
 * per type. GetOrCreate returns that transaction or builds one with a new GUID id, events find
 * their parent through GetTransId and TryGet, and RemoveTransaction drops it. AddPerfTransaction
 * caps the store at Maximum and force-ends entries older than PerfTransTimeOut once the cap is
 * passed. Misses are reported through PerformanceExceptionManager and answered with "" or null.
 */
using System;
using System.Linq;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    public class PerfTransContainer
    {
        /// <summary>
        /// Both limits are read from PerfConfiguration on each access rather than cached here.
        /// </summary>
        public static int Maximum
        {
            get
            {
                return PerfConfiguration.PerfTransMaxLength;
            }
        }

        public static TimeSpan PerfTransTimeOut
        {
            get
            {
                return PerfConfiguration.PerfTransTimeOut;
            }
        }

        /// <summary>
        /// [ThreadStatic] gives every thread its own container. The field initializer runs only
        /// once, on the thread that first touches the class, so other threads start with null and
        /// rely on the lazy creation in mycontainer.
        /// </summary>
        [ThreadStatic]
        private static TwoKeyDictionary<string, Type, BasePerfTransaction> container = new TwoKeyDictionary<string, Type, BasePerfTransaction>();

        //静态属性，避免修改私有的属性的时候引起其他地方的引用异常
        //只要保证调用存取器的时候线程相同即可
        private static TwoKeyDictionary<string, Type, BasePerfTransaction> mycontainer
        {
            get
            {
                if (container == null)
                {
                    container = new TwoKeyDictionary<string, Type, BasePerfTransaction>();
                }
                return container;
            }
            set
            {
                container = value;
            }
        }

        /// <summary>
        /// 根据类型得到事务ID
        /// </summary>
        public static String GetTransId<T>() where T : BasePerfTransaction, new()
        {
            Type type = typeof(T);
            return GetTransId(type);
        }

        /// <summary>
        /// 根据类型得到事务ID
        /// </summary>
        public static String GetTransId(Type transType)
        {
            BasePerfTransaction trans;
            // Looks up by type, the second key; on a miss the failure is reported and an empty id
            // is returned.
            if (mycontainer.TryGetValueBykey2(transType, out trans))
            {
                return trans.Id;
            }
            else
            {
                PerformanceExceptionManager.Raise(new PerformanceException("Can't find the trans of this type"));
                return "";
            }

        }
        public static BasePerfTransaction TryGet(string transId)
        {
            BasePerfTransaction value;
            if (mycontainer.TryGetValueBykey1(transId, out value))
            {
                return value;
            }
            PerformanceExceptionManager.Raise(new PerformanceException("Can't find the trans of this type"));
            return null;
        }

        /// <summary>
        /// 使用Key1和添加的key2得到事务对象
        /// </summary>
        public static BasePerfTransaction GetOrCreate(Type transType)
        {
            BasePerfTransaction trans = null;
            // AddPerfTransaction stores entries under trans.GetType(), so a transaction created
            // here from transType is found again by the same transType on later calls in this
            // thread.
            if (!mycontainer.TryGetValueBykey2(transType, out trans))
            {
                trans = Activator.CreateInstance(transType) as BasePerfTransaction;
                trans.Id = Guid.NewGuid().ToString();
                AddPerfTransaction(trans.Id, trans);
            }

            return trans;
        }

        /// <summary>
        /// 直接使用key1得到事务对象
        /// </summary>
        public static T GetOrCreate<T>() where T : BasePerfTransaction, new()
        {
            // Returns the live T of this thread if one exists; otherwise a new T is created under a
            // freshly generated GUID.
            var tranId = Guid.NewGuid().ToString();
            BasePerfTransaction value;
            T transBase;
            if (mycontainer.TryGetValueBykey2(typeof(T), out value))
            {
                // The entry under typeof(T) was stored under its own GetType(), so this cast
                // yields the stored object rather than null.
                transBase = value as T;
            }
            else
            {
                transBase = new T();
                transBase.Id = tranId;
                AddPerfTransaction(tranId, transBase);
            }
            return transBase;
        }

        /// <summary>
        /// 移除指定类性的事务
        /// </summary>
        /// <param name="transId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static void RemoveTransaction(String transId, Type type)
        {
            // Nothing is removed unless both the id and the type are present in this thread's
            // container.
            mycontainer.RevomeByKeys(transId, type);
        }

        public static bool ContainsId(string id)
        {
            return mycontainer.ContainsKey1(id);

        }

        public static bool ContainsTransType(Type type)
        {

            return mycontainer.ContainsKey2(type);
        }
        /// <summary>
        /// 添加新事务
        /// </summary>
        /// <param name="transId"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static void AddPerfTransaction(string transId, BasePerfTransaction trans)
        {
            lock (mycontainer)
            {
                var now = TestDateTime.Now;
                // The expiry pass runs only once the count is already above Maximum. For example,
                // with Maximum 100, an add at 100 entries goes ahead unchecked and makes 101. At
                // 101, every entry older than PerfTransTimeOut is ended, and the add goes ahead
                // only if the count is back to 100 or less; otherwise it is refused and reported.
                if (mycontainer.Count > Maximum)
                {
                    var expiredTrans = mycontainer.Where(t => now - t.StartTime > PerfTransTimeOut);
                    foreach (var trand in expiredTrans)
                    {

                        trand.End();//已经运行超过允许时间便强行结束并缓存到服务器端
                        RemovedTransCount++;
                    }
                }
                if (mycontainer.Count <= Maximum)
                {
                    // Key2 is the runtime type, and TwoKeyDictionary.Add silently skips the value
                    // if either key is already present.
                    mycontainer.Add(transId, trans.GetType(), trans);
                }
                else
                {
                    PerformanceExceptionManager.Raise(new PerformanceException("PerfTransContainer is over!"));
                }
                
            }

        }

        /// <summary>
        /// Shared by all threads, unlike the container; counts transactions force-ended for
        /// exceeding PerfTransTimeOut.
        /// </summary>
        public static int RemovedTransCount { get; set; }

    }
}
