/*
 * Client-side access to network control: definitions of controlled objects, mutex objects between
 * them, and the runtime start and commit of a control. Most methods check the inherited
 * EnabledInputKingdeeXML flag. When it is off, they delegate to a NewNetworkCtrlServiceProxy made
 * by GetNewProxy with this proxy's connection settings; when it is on, they call ExecuteService
 * with the operation name. The filter-string lists, GetNetCtrlList4IDE, GetNetCtrl,
 * DelNetCtrlMutex, CommitNetCtrlByUser and CommitDesignerNetCtrl skip the check and always use
 * ExecuteService. Results from BeginNetCtrl and BatchBeginNetCtrl are the input types of
 * CommitNetCtrl and BatchCommitNetCtrl.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa.NetworkCtrl;


namespace Kingdee.BOS.ServiceFacade.PelvaRa.NetworkCtrl
{
    public class NetworkCtrlServiceProxy : BaseServiceProxy
    {

        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.NetworkCtrl.NetworkCtrlService";
            }
        }

        /// <summary>
        /// Returns nothing on either path; on the ExecuteService path the reply is typed as
        /// NetworkCtrlObject and then dropped.
        /// </summary>
        public void UpdateNetCtrl(NetworkCtrlObject netCtrlObj)
        {
            if (!EnabledInputKingdeeXML)
            {
                // A fresh secondary proxy is built for this single call, so no state carries over
                // between calls on this path.
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                proxy.UpdateNetCtrl(netCtrlObj);
                return;
            }
            this.ExecuteService<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject>("UpdateNetCtrl", new Object[] 
                    {
                        netCtrlObj
                    });
        }

        /// <summary>
        /// Returns the reply from whichever path runs, not the object that was passed in.
        /// </summary>
        public NetworkCtrlObject CreateNetCtrl(NetworkCtrlObject netCtrlObj)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.CreateNetCtrl(netCtrlObj);
            }
            return this.ExecuteService<NetworkCtrlObject>("CreateNetCtrl", new Object[] 
                    {
                        netCtrlObj
                    });
        }

        /// <summary>
        /// The id list is sent unchanged on both paths and is not checked here for null or
        /// emptiness.
        /// </summary>
        public void DelNetCtrl(List<String> ids)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                proxy.DelNetCtrl(ids);
                return;
            }
            this.ExecuteService<List<NetworkCtrlObject>>("DelNetCtrl", new Object[] 
                    {
                        ids
                    });
        }

        /// <summary>
        /// Sends a raw filter string without the flag check; GetSafeNetCtrlList takes a SQL id and
        /// a parameter list instead.
        /// </summary>
        [Obsolete("该方法即将废弃，请使用新方法GetSafeNetCtrlList")]
        public List<NetworkCtrlObject> GetNetCtrlList(String filter)
        {
            return this.ExecuteService<List<NetworkCtrlObject>>("GetNetCtrlList", new Object[] 
                    {
                        filter
                    });
        }

        public List<NetworkCtrlObject> GetSafeNetCtrlList(String sqlId, List<ISqlParam> sqlParams)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                var sqlParamList = new List<Kingdee.BOS.SqlParam>();
                // The secondary proxy needs concrete SqlParam items, so each ISqlParam is cast. An
                // item of another ISqlParam type throws InvalidCastException, and a null sqlParams
                // throws before any call. The ExecuteService path sends the interface list
                // unchanged.
                foreach (var sqlParamInterface in sqlParams)
                {
                    sqlParamList.Add((Kingdee.BOS.SqlParam)sqlParamInterface);
                }
                return proxy.GetSafeNetCtrlList(sqlId, sqlParamList);
            }
            return this.ExecuteService<List<NetworkCtrlObject>>("GetSafeNetCtrlList", new Object[] 
                    {
                        sqlId, sqlParams
                    });
        }

        /// <summary>
        /// Takes a type string and always goes through ExecuteService.
        /// </summary>
        public List<NetworkCtrlObject> GetNetCtrlList4IDE(String type)
        {
            return this.ExecuteService<List<NetworkCtrlObject>>("GetNetCtrlList4IDE", new Object[] 
                    {
                        type
                    });
        }

        public List<NetworkCtrlObject> GetNetCtrlListByIds(List<String> ids)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.GetNetCtrlListByIds(ids);
            }
            return this.ExecuteService<List<NetworkCtrlObject>>("GetNetCtrlListByIds", new Object[] 
                    {
                        ids
                    });
        }

        public NetworkCtrlObject GetNetCtrl(String id)
        {
            return this.ExecuteService<NetworkCtrlObject>("GetNetCtrl", new Object[] 
                    {
                        id
                    });
        }

        /// <summary>
        /// objectOperationID defaults to a single space rather than an empty string, so callers
        /// that omit it send that space on both paths.
        /// </summary>
        public NetworkCtrlObject GetNetCtrlByObjectID(String metaObjectID, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlType netCtrlType, String objectOperationID = " ")
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.GetNetCtrlByObjectID(metaObjectID, netCtrlType, objectOperationID);
            }
            return this.ExecuteService<NetworkCtrlObject>("GetNetCtrlByObjectID", new Object[] 
                    {
                        metaObjectID, netCtrlType, objectOperationID
                    });
        }

        #region 互斥对象
        /// <summary>
        /// Unlike the other mutex methods, deletion takes a single id and has no flag check; the
        /// typed reply is dropped.
        /// </summary>
        public void DelNetCtrlMutex(String id)
        {
            this.ExecuteService<NetworkCtrlMutexObject>("DelNetCtrlMutex", new Object[] 
                    {
                        id
                    });
        }

        public void UpdateNetCtrlMutex(NetworkCtrlMutexObject netCtrlMutexObj)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                proxy.UpdateNetCtrlMutex(netCtrlMutexObj);
                return;
            }
            this.ExecuteService<NetworkCtrlMutexObject>("UpdateNetCtrlMutex", new Object[] 
                    {
                        netCtrlMutexObj
                    });
        }

        public NetworkCtrlMutexObject CreateNetCtrlMutex(NetworkCtrlMutexObject netCtrlMutexObj)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.CreateNetCtrlMutex(netCtrlMutexObj);
            }
            return this.ExecuteService<NetworkCtrlMutexObject>("CreateNetCtrlMutex", new Object[] 
                    {
                    netCtrlMutexObj
                    });
        }

        /// <summary>
        /// Sends the whole list in one call and returns the service's list of created mutex
        /// objects.
        /// </summary>
        public List<NetworkCtrlMutexObject> BatchCreateNetCtrlMutex(List<NetworkCtrlMutexObject> netCtrlMutexObjList)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.BatchCreateNetCtrlMutex(netCtrlMutexObjList);
            }
            return this.ExecuteService<List<NetworkCtrlMutexObject>>("BatchCreateNetCtrlMutex", new Object[] 
                    {
                    netCtrlMutexObjList
                    });
        }

        /// <summary>
        /// Takes a list of ids but returns a single mutex object.
        /// </summary>
        public NetworkCtrlMutexObject GetNetCtrlMutex(List<String> ids)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.GetNetCtrlMutex(ids);
            }
            return this.ExecuteService<NetworkCtrlMutexObject>("GetNetCtrlMutex", new Object[] 
                    {
                        ids
                    });
        }

        [Obsolete("该方法即将废弃，请使用新方法GetSafeNetCtrlMutexList")]
        public List<NetworkCtrlMutexObject> GetNetCtrlMutexList(String filter)
        {
            return this.ExecuteService<List<NetworkCtrlMutexObject>>("GetNetCtrlMutexList", new Object[] 
                    {
                        filter
                    });
        }

        /// <summary>
        /// Converts the parameters with the same cast-and-copy step as GetSafeNetCtrlList, with the
        /// same failure cases.
        /// </summary>
        public List<NetworkCtrlMutexObject> GetSafeNetCtrlMutexList(String sqlId, List<ISqlParam> sqlParams)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                var sqlParamList = new List<Kingdee.BOS.SqlParam>();
                foreach (var sqlParamInterface in sqlParams)
                {
                    sqlParamList.Add((Kingdee.BOS.SqlParam)sqlParamInterface);
                }
                return proxy.GetSafeNetCtrlMutexList(sqlId, sqlParamList);
            }
            return this.ExecuteService<List<NetworkCtrlMutexObject>>("GetSafeNetCtrlMutexList", new Object[] 
                    {
                        sqlId, sqlParams
                    });
        }

        public List<NetworkCtrlMutexObject> GetNetCtrlMutexListByIds(List<String> ids)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.GetNetCtrlMutexListByIds(ids);
            }
            return this.ExecuteService<List<NetworkCtrlMutexObject>>("GetNetCtrlMutexListByIds", new Object[] 
                    {
                        ids
                    });
        }

        #endregion

        #region 启动控制

        /// 单一互斥控制对象启动方法
        public NetworkCtrlResult BeginNetCtrl(NetworkCtrlObject networkCtrlObj, NetWorkRunTimeParam para)
        {
            // Starts control for one object with one runtime parameter; the returned result has
            // the type CommitNetCtrl accepts.
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.BeginNetCtrl(networkCtrlObj, para);
            }
            return this.ExecuteService<NetworkCtrlResult>("BeginNetCtrl", new Object[] 
                    {
                        networkCtrlObj,
                        para
                    });
        }


        /// <summary>
        /// Sends one control object with a list of runtime parameters and returns a list of
        /// results, the type BatchCommitNetCtrl accepts.
        /// </summary>
        public List<NetworkCtrlResult> BatchBeginNetCtrl(NetworkCtrlObject networkCtrlObj, List<NetWorkRunTimeParam> lsPara)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.BatchBeginNetCtrl(networkCtrlObj, lsPara);
            }
            return this.ExecuteService<List<NetworkCtrlResult>>("BatchBeginNetCtrl", new Object[] 
                    {
                        networkCtrlObj,
                        lsPara
                    });
        }


        //提交，保存列表启动控制对象结果
        public bool CommitNetCtrl(NetworkCtrlResult neworkCtrlResult)
        {
            // Returns the boolean reply of whichever path runs.
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.CommitNetCtrl(neworkCtrlResult);
            }
            return this.ExecuteService<bool>("CommitNetCtrl", new Object[] 
                    {
                        neworkCtrlResult
                    });
        }


        //提交，保存列表启动控制对象结果
        public bool BatchCommitNetCtrl(List<NetworkCtrlResult> neworkCtrlResults)
        {
            if (!EnabledInputKingdeeXML)
            {
                NewNetworkCtrlServiceProxy proxy = this.GetNewProxy();
                return proxy.BatchCommitNetCtrl(neworkCtrlResults);
            }
            return this.ExecuteService<bool>("BatchCommitNetCtrl", new Object[] 
                    {
                        neworkCtrlResults
                    });
        }


        /// <summary>
        /// Sends no arguments and drops the typed reply.
        /// </summary>
        public void CommitNetCtrlByUser()
        {
            this.ExecuteService<NetworkCtrlObject>("CommitNetCtrlByUser", new Object[] { });
        }

        /// 设计时提交前提交启动控制
        public bool CommitDesignerNetCtrl(string formId)
        {
            // Sends only the form id and returns the service's boolean, with no flag check.
            return this.ExecuteService<bool>("CommitDesignerNetCtrl", new Object[]
                    {
                        formId
                    });
        }


        #endregion



        /// <summary>
        /// Copies host URL, both compression settings and statelessness so the secondary proxy
        /// reaches the same server in the same way as this one.
        /// </summary>
        private NewNetworkCtrlServiceProxy GetNewProxy()
        {
            return new NewNetworkCtrlServiceProxy()
            {
                HostURL = this.HostURL,
                Compressed = this.Compressed,
                CompressedApk = this.CompressedApk,
                Stateless = this.Stateless
            };
        }


    }
}
