/*
 * Holds the cache region name for supply-chain data together with plain holders for a cloud
 * supplier user and for the result of a supplier user query.
 */
using System;
using System.Collections.Generic;
namespace IxbeNo.Core.SCM.SCP
{
    /// <summary>
    ///物流中台相关(原供应链平台） 
    /// </summary>
    public class SCPConst
    {
        /// <summary>
        /// 供应链相关数据的缓存REGION（缓存的数据主要是从云端存储取下来的，避免每次都请求云端）
        /// </summary>
        public const String SCPDataCacheRegion = "SCPDataCacheRegion";
    }

    /// <summary>
    /// The user id is a 64-bit number, while both supplier ids are strings that are used as given.
    /// </summary>
    public class SCPYunUserInfo
    {
        public Int64 UserId
        {
            get;
            set;
        }

        public String SupplierUserEId
        {
            get;
            set;
        }

        /// <summary>
        /// 供应商员工UId 
        /// </summary>
        public string SupplierUserUId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The query result carries a success flag, error text, an error code and a data list, and
    /// nothing here makes these values agree with each other.
    /// </summary>
    public class YunSupplierUserResult { 
    public bool success {
            get;
            set;
    }
    public String error {
            get;
            set;
    }
    public String errorCode {
            get;
            set;
    }
    public List<YunSupplierUserInfo> data {
            get;
            set;
    }
    }
}
