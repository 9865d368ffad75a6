/*
 * Carries the data center details a login needs: identity, display names, database type, tenant,
 * sites, encryption settings and the allowed authentication methods. It is a data contract. Every
 * property is marked DataMember, so all of them are serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心登录信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataCenter
    {
        /// <summary>
        /// 数据中心的Id
        /// </summary>
        [DataMember]
        public string Id
        {
            get;
            set;
        }
        /// <summary>
        /// 数据中心编码
        /// </summary>
        [DataMember]
        public string Number
        {
            get;
            set;
        }

        /// <summary>
        /// 数据中心的名称
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 本地化的名称
        /// 本地化的名称改为LocaleValue对象,不再从DataCenterInfo中写入字符串。
        /// 1.已有使用原有的本地化方案的数据中心。
        /// 2.不使用本地化的，放入一个LocaleValue对象，而不是字符串。
        /// 本地化名称为LocaleValue对象
        /// </summary>
        [DataMember]
        public LocaleValue LocaleValueName
        {
            // This is a separate property from Name, and nothing here keeps the two in sync.
            get;
            set;
        }
        /// <summary>
        /// 数据库类型
        /// </summary>
        [DataMember]
        public DatabaseType DBType
        {
            get;
            set;
        }
        /// <summary>
        /// 套账类型
        /// </summary>
        [DataMember]
        public string AcctType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要验证
        /// </summary>
        [DataMember]
        public bool IsNeedValicationCode
        {
            // A property that is never assigned defaults to false, so nothing is required unless
            // the sender sets it.
            get;
            set;
        }
        
        /// <summary>
        /// 认证方式
        /// </summary>
        [DataMember]
        public List<AuthenticationMethod> AuthenticationMethods
        {
            // Lists every allowed method, while DefaultMethods and SecondMethods pick single
            // types. Nothing in this class checks that those picks appear in the list.
            get;
            set;
        }

        /// <summary>
        /// 默认认证方式
        /// </summary>
        [DataMember]
        public AuthenticationType DefaultMethods
        {
            get;
            set;
        }
        /// <summary>
        /// 是否开启任务
        /// </summary>
        [DataMember]
        public bool RunTask
        {
            get;
            set;
        }
        /// <summary>
        /// 数据中心版本
        /// </summary>
        [DataMember]
        public string Version
        {
            get;
            set;
        }
        /// <summary>
        /// 租户id
        /// </summary>
        [DataMember]
        public string TenantId
        {
            get;
            set;
        }
        /// <summary>
        /// 数据中心的Guid
        /// </summary>
        [DataMember]
        public string GUID
        {
            // Kept separate from Id, and both are plain strings with no format enforced here.
            get;
            set;
        }
        /// <summary>
        /// 使用数据中心的站点
        /// </summary>
        [DataMember]
        public List<DCRefSiteInfo> Sites
        {
            // Uses the same DCRefSiteInfo type as AbstarctDataCenterInfo.Sites. It stays null
            // until assigned.
            get;
            set;
        }

        /// <summary>
        /// 是否非默认管理员登录
        /// </summary>
        [DataMember]
        public bool IsNotDefaultAdmin
        {
            get;
            set;
        }
        /// <summary>
        /// 公钥
        /// </summary>
        [DataMember]
        public string Publickey
        {
            get;
            set;
        }
        /// <summary>
        /// 加密类型
        /// </summary>
        [DataMember]
        public string EncryptionType
        {
            get;
            set;
        }
        /// <summary>
        /// 辅助认证方式
        /// </summary>
        [DataMember]
        public AuthenticationType SecondMethods
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the plain Name, not LocaleValueName, so a data center with no Name displays as
        /// null in lists and bindings.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
