using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心新建记录
    /// </summary>
    [Serializable]
    [DataContract]
    public class DCNewInfo
    {
        /// <summary>
        /// 数据中心ID
        /// </summary>
        [DataMember]
        public string DCID
        {
            // DCID and DataCenterID are separate strings; nothing here links or checks them
            // against each other.
            get;
            set;
        }
        /// <summary>
        /// 物理数据中心ID
        /// </summary>
        [DataMember]
        public string DataCenterID
        {
            get;
            set;
        }
        /// <summary>
        /// 属性编码
        /// </summary>
        [DataMember]
        public string AttributeCode
        {
            get;
            set;
        }
        /// <summary>
        /// BOS平台版本
        /// </summary>
        [DataMember]
        public string BOSVersion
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
        /// KDA 方案ID
        /// </summary>
        [DataMember]
        public string PTNo
        {
            get;
            set;
        }
        /// <summary>
        /// 数据库服务器
        /// </summary>
        [DataMember]
        public string DBServer
        {
            get;
            set;
        }
        /// <summary>
        /// 数据中心关联的数据库
        /// </summary>
        [DataMember]
        public string DBName
        {
            get;
            set;
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public DateTime CreateDate
        {
            // Not nullable, so an unset creation time reads as DateTime.MinValue.
            get;
            set;
        }
        /// <summary>
        /// 上传时间
        /// </summary>
        [DataMember]
        public DateTime? UploadDate
        {
            // Nullable, so a record can carry no upload time at all, unlike CreateDate.
            get;
            set;
        }
    }

    /// <summary>
    /// 数据中心使用记录
    /// </summary>
    [Serializable]
    [DataContract]
    public class DCHistory
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public string ID
        {
            // Members are serialized under their property names, so renaming one changes the
            // uploaded payload.
            get;
            set;
        }
        /// <summary>
        /// 数据中心ID
        /// </summary>
        [DataMember]
        public string DCID
        {
            get;
            set;
        }
        /// <summary>
        /// 使用时间
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 解决方案应用记录
    /// </summary>
    [Serializable]
    [DataContract]
    public class DCPkgHistory
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public string ID
        {
            get;
            set;
        }
        /// <summary>
        /// kda方案ID
        /// </summary>
        [DataMember]
        public string PTNo
        {
            get;
            set;
        }
        /// <summary>
        /// 应用时间
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 上传 数据中心及相关信息 参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class UploadFullDCInfo
    {
        /// <summary>
        /// 数据中心新建记录
        /// </summary>
        [DataMember]
        public DCNewInfo DCInfo
        {
            // Groups the records sent in one upload; each member, including every list, is null
            // until assigned.
            get;
            set;
        }
        /// <summary>
        /// 已安装方案
        /// </summary>
        [DataMember]
        public List<InstalledPkgItem> InstalledPkgItems
        {
            // Elements are InstalledPkgItem, the same type that SyncRecord.PkgItem carries.
            get;
            set;
        }
        /// <summary>
        /// 数据中心使用记录
        /// </summary>
        [DataMember]
        public List<DCHistory> DCHistorys
        {
            get;
            set;
        }
        /// <summary>
        /// 方案应用记录
        /// </summary>
        [DataMember]
        public List<DCPkgHistory> DCPkgHistorys
        {
            get;
            set;
        }
    }
}
