using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CloudHealthCenter.CloudService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Security;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 云服务应用状态
    /// </summary>
    public class CloudServiceApplicationState
    {      
        /// <summary>
        /// 最后同步时间
        /// </summary>
        public DateTime SyncLastime
        {
            get; set;
        }

        /// <summary>
        /// 是否需要同步
        /// </summary>
        public bool IsNeedSyncInfo()
        {
            // This returns true once more than one day has passed since the last sync. An unset
            // time (MinValue) always counts as needing a sync.
            if (SyncLastime.Add(new TimeSpan(1, 0, 0, 0)) < DateTime.Now)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 映射云服务升级数据结果集
    /// </summary>
    public class CloudServiceUpgradeInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 服务Id(数据库ID)
        /// </summary>
        public int SerId { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Ver { get; set; }
        /// <summary>
        /// 版本ID
        /// </summary>
        public string VerId { get; set; }
        /// <summary>
        /// 服务ID
        /// </summary>
        public string ServiceId { get; set; }
        /// <summary>
        /// 服务名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 版本日期
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// 升级摘要
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 升级详细介绍
        /// </summary>
        public string DetialDesc { get; set; }
        /// <summary>
        /// 升级日志链接
        /// </summary>
        public string DescUrl { get; set; }
        /// <summary>
        /// 版本排序
        /// </summary>
        public string Sort { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable { get; set; }
        /// <summary>
        /// 是否更新完成
        /// </summary>
        public bool IsUpdateFinish { get; set; }
    }

    /// <summary>
    /// 云服务升级数据
    /// </summary>
    public class CloudServiceUpgradeData
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int Id
        {
            get; set;
        }

        /// <summary>
        /// 服务Id(数据库ID)
        /// </summary>
        public int SerId { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public string Ver { get; set; }

        /// <summary>
        /// 版本ID
        /// </summary>
        public string VerId { get; set; }

        /// <summary>
        /// 服务ID
        /// </summary>
        public string ServiceId { get; set; }       

        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 业务数据
        /// </summary>
        public JSONObject Data { get; set; }

        /// <summary>
        /// 下载连接
        /// </summary>
        public String Url { get; set; }

        /// <summary>
        /// 版本摘要
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 版本日期
        /// </summary>
        public DateTime UpDateTime { get; set; }

        /// <summary>
        /// 补丁包Id
        /// </summary>
        public int TaskId {get;set;}
    }

    /// <summary>
    /// 升级数据状态
    /// </summary>
   public class CloudServiceUpgradeDataState
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int Id { get ; set; }

        /// <summary>
        /// 服务数据Id
        /// </summary>
        public int UpgradeId { get; set; }

        /// <summary>
        /// 服务ID
        /// </summary>
        public string ServiceId { get; set; }

        /// <summary>
        /// 服务Id(数据库ID)
        /// </summary>
        public int SerId { get; set; }

        /// <summary>
        /// 版本ID
        /// </summary>
        public string VerId { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 是否已经更新完成
        /// </summary>
        public bool IsUpfinished { get; set; }

        /// <summary>
        /// 更新状态
        /// </summary>
        public string UpStatus { get; set; }
    }

    /// <summary>
    /// 升级包应用文件方案
    /// </summary>
    public class UpgradeFileInfo
    {
        /// <summary>
        /// 备份文件
        /// </summary>
        public string BackFile { get; set; }
        /// <summary>
        /// 下载文件
        /// </summary>
        public string DownloadFile { get; set; }
    }    
}
