using System;

using Newtonsoft.Json.Linq;

using Newtonsoft.Json;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.CollaborativeCloud
{
    /// <summary>
    /// 协同云通讯服务代理
    /// </summary>
    /// <exclude />
    public class CollaborativeCloudServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Caches the server answer for this instance's lifetime, so later changes on the server
        /// are not seen until a new proxy is created.
        /// </summary>
        private bool? _isEnable = null;

        /// <summary>
        /// 构造函数
        /// 设置默认压缩
        /// </summary>
        public CollaborativeCloudServiceProxy() : base()
        {
            // Every request from this proxy is compressed by default; callers may still turn this
            // off after construction.
            Compressed = true;
        }

        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.CollaborativeCloud.CollaborativeCloudService"; }
        }

        /// <summary>
        /// 是否启用协同云
        /// </summary>
        /// <returns></returns>
        public bool EnableCollaborativeCloud()
        {
            if (!this._isEnable.HasValue)
            {
                // The first call makes a remote request; if that throws, nothing is cached and the
                // next call retries.
                this._isEnable = this.ExecuteService<bool>("EnableCollaborativeCloud"); 
            }

            return this._isEnable.Value;
        }

        /// <summary>
        /// 协同云适配
        /// </summary>
        /// <param name="quavovanStr"></param>
        /// <returns></returns>
        public string AdaptCollaborativeCloud(string quavovanStr)
        {
            if (!this.EnableCollaborativeCloud())
            {
                // Returned unchanged when the feature is off, including a null input, without
                // touching the string.
                return quavovanStr;
            }

            // Replaces every occurrence of the localized old name with the localized new name,
            // both loaded from the current language resources. A null quavovanStr throws
            // NullReferenceException here when the feature is enabled.
            return quavovanStr.Replace(ResManager.LoadKDString("云之家", 
                "0151515155404000026515",
                Resource.SubSystemType.BOS,
                new string[0]), 
                ResManager.LoadKDString("协同云", 
                "0151515155404000026516", 
                Resource.SubSystemType.BOS,
                new string[0]));
        }
    }
}
