/*
 * Reads and saves system and application parameters through a remote parameter service. Each
 * method packs its arguments into an array, usually with a Context first. It then calls
 * ExecuteService with the operation name and returns the typed reply unchanged. The operations
 * cover loading a parameter object by organization, account book and object id, reading one named
 * parameter, development and startup-type settings, and two link addresses.
 */
using System;
using System.ServiceModel;
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class ParameterServiceProxy : BaseServiceProxy
    {
        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.ParameterService";
            }
        }

        /// <summary>
        /// Sends organization id, account book id and parameter object id in that order;
        /// LoadSysParameterWithCtx sends the same values after a Context.
        /// </summary>
        public Orm.DataEntity.DynamicObject LoadSysParameter(long orgId, long acctBookId, string parameterObjId)
        {
            return this.ExecuteService<Orm.DataEntity.DynamicObject>("LoadSysParameter", new Object[] 
                    {
                        orgId,
                        acctBookId,
                        parameterObjId
                    });
        }

        public Orm.DataEntity.DynamicObject LoadSysParameterWithCtx(Context ctx, long orgId, long acctBookId, string parameterObjId)
        {
            return this.ExecuteService<Orm.DataEntity.DynamicObject>("LoadSysParameterWithCtx", new Object[]
                    {
                        ctx,
                        orgId,
                        acctBookId,
                        parameterObjId
                    });
        }

        /// <summary>
        /// Declared to return object, but the reply is read as a string, so callers get a string or
        /// null; acctpolicyID defaults to 0 and is always sent as the last argument.
        /// </summary>
        public object GetSysParamter(Context ctx,long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID=0)
        {
            return this.ExecuteService<string>("GetSysParamter", new Object[] 
                    {
                        ctx, orgId,
                        acctBookId,
                        parameterObjId,
                        parameterName,
                        acctpolicyID
                    });
        }

        public string GetYSCDefaultLink()
        {
            return this.ExecuteService<string>("GetYSCDefaultLink", new Object[]{ });
        }

        /// 新平台开发的报表，需要读取应用参数中的“是否开发中”属性
        public bool SaveDevControlSetting(Context ctx, long appId)
        {
            // Context and application id are sent in that order, and the boolean reply is
            // returned.
            return this.ExecuteService<bool>("SaveDevControlSetting", new Object[] 
                    {
                        ctx,
                        appId
                    });
        }

        /// 新平台开发的报表，获取平台开发的状态，需要读取应用参数中的“是否开发中”属性
        /// 注意：可能返回null,需要判断
        public string LoadDevControlSetting(Context ctx, long appId)
        {
            return this.ExecuteService<string>("LoadDevControlSetting", new Object[]
                    {
                        ctx
                    });
        }

        /// 保存账套启动类型参数
        public bool SaveStartupTypeSetting(Context ctx, int startupType)
        {
            // Context and startup type are sent in that order, and the boolean reply is returned.
            return this.ExecuteService<bool>("SaveStartupTypeSetting", new Object[]
                    {
                        ctx,
                        startupType
                    });
        }

        /// 读取当前账套启动类型参数
        public string LoadStartupTypeSetting(Context ctx, int startupType)
        {
            return this.ExecuteService<string>("LoadStartupTypeSetting", new Object[]
                    {
                        ctx
                    });
        }

        /// 获取云之家知识地址
        /// 用户信息
        /// 云之家知识地址
        public string GetKnowledgeUrl(Context ctx)
        {
            // Sends only the context and returns the address string from the service.
            return this.ExecuteService<string>("GetKnowledgeUrl", new Object[]
                    {
                        ctx
                    });
        }

    }
}
