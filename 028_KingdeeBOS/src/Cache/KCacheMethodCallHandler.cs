/*
 * Intercepts calls to methods marked with KCacheCallHandlerAttribute and serves, stores or clears
 * cache entries around them. Invoke first reads the attribute to find which arguments hold the key
 * and the area. It then builds a region name and a key list, and asks KCacheManagerFactory for a
 * cache manager for that region and area. On a read hit it returns the cached value without
 * running the method. Otherwise it calls the next handler and, by operation type, either writes
 * the result into the cache or removes entries by tag. Methods without the attribute, or whose
 * manager is missing or switched off, pass straight through.
 */
using Kingdee.BOS.Util;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.Unity.InterceptionExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 动态代理缓存调用处理程序
    /// </summary>
    [ConfigurationElementType(typeof(CustomCallHandlerData))]
    public class KCacheMethodCallHandler : ICallHandler
    {
        /// <summary>
        /// 缓存维持策略
        /// </summary>
        string policy = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parameters"></param>
        public KCacheMethodCallHandler(NameValueCollection parameters)
        {
            // The value comes from the handler's configuration parameters; a missing entry leaves
            // it null.
            this.policy = parameters["cachePolicyName"];
        }

        /// <summary>
        /// ICallHandler接口的实现方法
        /// </summary>
        /// <param name="input"></param>
        /// <param name="getNext"></param>
        /// <returns></returns>
        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            //ConnectionID
            string strConnID = "";

            //缓存构造Key
            string mutiKey = "";

            //-------------将对象创建放在最前头，有利于找出BUG-----------------
            Context ctx = null;
            // Starts empty so the single-key path can add to it; the batch path replaces it with
            // the caller's own list.
            List<string> mutiKeyList = new List<string>();
            KCacheCallHandlerAttribute myAttr = null;

            //查看是否挂载了KCacheCallHandlerAttribute，默认需要挂载
            bool needCache = false;

            //是否批量内部需要进行KEY组合
            bool isBatch = false;

            //操作类型，默认为Get
            OperType operType = OperType.Get;

            //得到指定的自定义类型对象
            object[] katts = input.MethodBase.GetCustomAttributes(typeof(KCacheCallHandlerAttribute), true);
            IKCacheManager cm = null;
            IMethodReturn mr = null;
            object oObj = null;
            // Only the first matching attribute is used, inherited ones included since the lookup
            // passes true.
            if (0 < katts.Length)
            {
                needCache = true;
            }

            //-----------load argument from KCacheCallHandlerAttribute---------
            //需要缓存
            if (needCache)
            {
                myAttr = (KCacheCallHandlerAttribute)katts[0];
                ParameterInfo parameterInfo = null;
                try
                {
                    // Argument names become 1-based positions so that 0 can mean no argument was
                    // named; for example a key parameter at index 2 gives KeyInArgsPos 3, and
                    // later reads use Inputs[3 - 1].
                    parameterInfo = string.IsNullOrWhiteSpace(myAttr.Key2ArgName) ? null : input.Arguments.GetParameterInfo(myAttr.Key2ArgName);
                    myAttr.KeyInArgsPos = parameterInfo == null ? 0 : parameterInfo.Position + 1;


                    parameterInfo = string.IsNullOrWhiteSpace(myAttr.Area2ArgName) ? null : input.Arguments.GetParameterInfo(myAttr.Area2ArgName);
                    myAttr.AreaInArgsPos = parameterInfo == null ? 0 : parameterInfo.Position + 1;
                }
                catch
                {
                    // Any failure while resolving a name drops both positions back to 0, so the
                    // key is built from all arguments and the area comes out empty unless a
                    // Context is found.
                    myAttr.AreaInArgsPos = 0;
                    myAttr.KeyInArgsPos = 0;
                }

                //如果域名称为空，则整个类域
                if (myAttr.Region == "")
                {
                    //类名称
                    string myType = input.MethodBase.ReflectedType.FullName;
                    //整个类域
                    myAttr.Region = CacheUtil.GetRegionByType(myType);
                    // A region derived from the type also decides the operation: a non-empty
                    // RelationUpdateSetting makes the call one that clears related entries,
                    // otherwise it is a cached read.
                    if (myAttr.RelationUpdateSetting.Length > 0)
                    {
                        myAttr.OperType = OperType.Remove;
                    }
                    else
                    {
                        myAttr.OperType = OperType.Get;
                    }

                    // The first argument is taken as the Context only here, when the region had to
                    // be derived; if it is not a Context, ctx stays null.
                    ctx = ((IList)input.Arguments)[0] as Context;
                }

                //获得域的名称
                mutiKey = myAttr.Region;
                //获取KEY参数的索引
                int keyInArgsPosTmp = myAttr.KeyInArgsPos;
                //获取区域标签指定的参数索引
                int AreaInArgsPosTmp = myAttr.AreaInArgsPos;
                //批量技术
                isBatch = myAttr.IsBatch;
                //操作类型，Get、Put和Remove
                operType = myAttr.OperType;

                //-------------获取KEY--------------
                //批量计数
                if (isBatch)
                {
                    // In batch mode the key argument must be a List<string>, read by its 1-based
                    // position, so the attribute has to name a key argument.
                    mutiKeyList = (List<string>)((IList)input.Inputs)[keyInArgsPosTmp - 1];
                }
                else//单一计数
                {
                    string rtKey = "";

                    //如果keyInArgsPos==0表示缺省标签
                    if (keyInArgsPosTmp == 0)
                    {
                        //构造KEY
                        rtKey = CacheUtil.GetKey(input.MethodBase.Name, input.Arguments);
                    }
                    else
                    {
                        // The placeholder keeps a null key argument distinct per position, e.g. a
                        // null third parameter gives "parameter_3_IsNull"; a non-null one is keyed
                        // by its ToString().
                        rtKey = string.Format("parameter_{0}_IsNull", keyInArgsPosTmp);
                        rtKey = ((IList)input.Inputs)[keyInArgsPosTmp - 1] == null ? rtKey : ((IList)input.Inputs)[keyInArgsPosTmp - 1].ToString();
                    }

                    //加入键值组
                    mutiKeyList.Add(rtKey);
                }


                //-----------------获取域--------------
                //如果有Context的变更，则域的名称使用DBId
                if (ctx != null)
                {
                    // With a Context, its database id is passed to the factory as the area instead
                    // of any area argument.
                    strConnID = ctx.DBId;
                }
                else
                {
                    // An area argument that is null gives an empty area, like an area that is not
                    // named.
                    strConnID = AreaInArgsPosTmp == 0 || ((IList)input.Inputs)[AreaInArgsPosTmp - 1] == null ? string.Empty : ((IList)input.Inputs)[AreaInArgsPosTmp - 1].ToString();
                }


                // The manager is looked up by region and area; a missing manager or one whose
                // Switch is off turns caching off for this call, and the method then runs
                // unchanged.
                cm = KCacheManagerFactory.Instance.GetCacheManager(mutiKey, strConnID);
                if (cm == null)
                {
                    needCache = false;
                }
                else
                {
                    needCache = cm.Switch;
                }

                if (needCache)
                {
                    switch (operType)
                    {
                        case OperType.Get:
                            if (isBatch)
                            {
                                // A batch read looks up entries carrying any of the key tags.
                                oObj = cm.GetByTags(mutiKeyList, GetBy.Any);
                            }
                            else
                            {
                                if (mutiKeyList == null || mutiKeyList.Count == 0)
                                {
                                    oObj = null;
                                }
                                else
                                {
                                    oObj = cm.Get(mutiKeyList[0]);
                                }
                            }

                            break;
                        default:
                            break;
                    }
                }
            }

            //判断是否为空
            if (oObj == null)
            {
                // A miss, a Put or Remove, or a disabled cache all reach here because oObj stays
                // null; a cached value of null is therefore treated as a miss and the method runs
                // again.
                mr = getNext().Invoke(input, getNext);

                //如果不适用于缓存，而直接返回
                if (!needCache)
                {
                    return mr;
                }
                
                switch (operType)
                {
                    // For a read, the fresh result is stored: a single key is put with the
                    // manager's default lifetime and tagged with the method name, so it can later
                    // be removed by tag.
                    case OperType.Get:
                        object outObj = null;
                        if (isBatch)
                        {
                            // A batch method must return key/value pairs; each pair is wrapped as
                            // a KCacheItem under its own key before the whole list is put in one
                            // call.
                            List<KeyValuePair<string, object>> myoObj = (List<KeyValuePair<string, object>>)mr.ReturnValue;

                            List<KeyValuePair<string, KCacheItem>> oList = new List<KeyValuePair<string, KCacheItem>>();
                            List<KeyValuePair<string, object>> errKeys = null;

                            //转化为缓存处理格式
                            if (myoObj != null)
                            {
                                foreach (KeyValuePair<string, object> item in myoObj)
                                {
                                    oList.Add(new KeyValuePair<string, KCacheItem>(item.Key, new KCacheItem()
                                    {
                                        Key = item.Key,
                                        Value = item.Value
                                    }));
                                }
                            }

                            cm.Put(oList, out errKeys);
                        }
                        else if (mutiKeyList == null || 0 >= mutiKeyList.Count)
                        {
                            //没有要缓存的数据
                        }
                        else
                        {
                            //写入缓存
                            cm.Put(mutiKeyList[0], mr.ReturnValue, cm.DefTimeSpan, (new[] { input.MethodBase.Name }).ToList(), ref outObj);
                        }
                        break;
                    // Put and Remove never read the cache; they clear entries only after the
                    // method has run, by the batch keys used as tags or, otherwise, by the
                    // comma-separated RelationUpdateSetting tags.
                    case OperType.Put:
                    case OperType.Remove:
                        if (isBatch)
                            cm.RemoveByTags(mutiKeyList, GetBy.Any);
                        else
                            //清除指定的缓存（事件联动缓存需要清除）
                            cm.RemoveByTags(myAttr.RelationUpdateSetting.ToList(","), GetBy.Any);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //如果适用于缓存，而直接得到
                if (needCache)
                {
                    // A hit skips the method and every later handler; the cached object becomes
                    // the return value.
                    mr = input.CreateMethodReturn(oObj);
                }
            }
            return mr;
        }

        /// <summary>
        /// 执行顺序
        /// </summary>
        public int Order
        {
            // Unity sorts handlers in the interception pipeline by this value.
            get;
            set;
        }
    }
}
