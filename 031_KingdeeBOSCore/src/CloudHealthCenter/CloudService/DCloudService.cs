using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CloudHealthCenter.CloudService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Security;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 云服务
    /// </summary>
    public class CloudServiceSetting
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CloudServiceSetting()
        {
            // Receviers is never null after construction, and automatic patch upgrade is off by
            // default.
            this.Receviers = new List<CloudServiceMsgRecevierSetting>();
            IsAutoUpgrade = false;
        }
        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 服务编码
        /// </summary>
        public string ServiceCode { get; set; }

        /// <summary>
        /// 服务Id
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// 是否自动升级补丁
        /// </summary>
        public bool IsAutoUpgrade { get; set; }

        /// <summary>
        /// 接收消息设置
        /// </summary>
        public List<CloudServiceMsgRecevierSetting> Receviers { get; set; }
    }

    /// <summary>
    /// 设置云服务参数设置
    /// </summary>
    public class CloudServiceSysParameter
    {
        /// <summary>
        /// 云服务参数键
        /// </summary>
        public const string CloudServiceSysParameterKey = "CloudServiceSysParameter";

        /// <summary>
        /// 最后同步时间
        /// </summary>     
        public string SyncLastime
        {
            get
            {
                // Unset time formats as "0001-01-01 00:00:00", from DateTime.MinValue.
                return _syncLastime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            set
            {
                // Text that cannot be parsed keeps the previous value instead of throwing, so a
                // bad value in stored JSON leaves the default. Parsing uses the current culture.
                _syncLastime = TryParseTime(value, this._syncLastime);
            }
        }
        /// <summary>
        /// 最后同步时间
        /// </summary>     
        private DateTime _syncLastime { get; set; }

        /// <summary>
        /// 是否启用自动服务
        /// </summary>
        public bool IsEnableAutoService { get; set; }


        /// <summary>
        /// 云服务参数
        /// </summary>
        public CloudServiceSysParameter()
        {
            // MinValue marks the service as never synced.
            _syncLastime = DateTime.MinValue;
            // The automatic service is on by default, including when Deserialize falls back to a
            // new instance.
            IsEnableAutoService = true;
        }

        /// <summary>
        /// 获取同步日期
        /// </summary>
        public DateTime GetSyncLastime()
        {
            return _syncLastime;
        }

        /// <summary>
        /// 更新同步日期
        /// </summary>
        public void SetSyncLastime(DateTime time)
        {
            _syncLastime = time;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public String ToJsonString()
        {
            return KDObjectConverter.SerializeObject(this);
        }

        /// <summary>
        /// 反序列化自身
        /// </summary>
        public static CloudServiceSysParameter Deserialize(String strJson)
        {

            // Null or empty JSON, or any deserialization error, yields an instance with the
            // constructor defaults. Errors are only logged at debug level.
            CloudServiceSysParameter item = new CloudServiceSysParameter();
            try
            {
                if (string.IsNullOrEmpty(strJson))
                {
                    return item;
                }

                item = KDObjectConverter.DeserializeObject<CloudServiceSysParameter>(strJson);
                return item;
            }
            catch (Exception ex)
            {
                Logger.Debug("BAS", string.Format("msg:{0}", ex.Message));
                return item;
            }
        }

        /// <summary>
        /// 将string转换为时间格式
        /// </summary>
        /// <param name="strTime">时间字符串</param>
        /// <param name="defaultTime">如解析错误默认时间</param>
        private DateTime TryParseTime(String strTime, DateTime defaultTime)
        {
            DateTime result;
            if (DateTime.TryParse(strTime, out result))
            {
                return result;
            }
            return defaultTime;
        }

    }

    /// <summary>
    /// 云服务信息
    /// </summary>
    public class CloudServiceInfo
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public Int32 Id { get; set; }

        /// <summary>
        ///  唯一代码
        /// </summary> 
        [ApiFieldMap("ServiceId")]
        public String ServiceId { get; set; }

        /// <summary>
        /// 代码
        /// </summary>      
        [ApiFieldMap("Code")]
        public String Code { get; set; }

        /// <summary>
        /// 名称        
        /// </summary>    
        [ApiFieldMap("Name")]
        public String Name { get; set; }

        /// <summary>
        /// 服务描述        
        /// </summary>     
        [ApiFieldMap("Desc")]
        public string Desc { get; set; }

        /// <summary>
        /// 服务连接        
        /// </summary>   
        [ApiFieldMap("Url")]
        public String Url { get; set; }

        /// <summary>
        /// 服务分类          
        /// </summary>  
        [ApiFieldMap("SerType")]
        public String SerType { get; set; }

        /// <summary>
        /// 服务上级分类          
        /// </summary>
        [ApiFieldMap("TopClass")]
        public String TopClass { get; set; }

        /// <summary>
        /// 服务分类          
        /// </summary>
        [ApiFieldMap("ServiceId")]
        public string CATEGORY { get; set; }


        /// <summary>
        /// 是否必须配置        
        /// </summary>      
        [ApiFieldMap("IsSubscribeRequired")]
        public Boolean IsSubscribeRequired { get; set; }

        /// <summary>
        /// 是否默认订阅        
        /// </summary> 
        [ApiFieldMap("IsSubscribedDefault")]
        public Boolean IsSubscribedDefault { get; set; }

        /// <summary>
        /// 服务生效时间        
        /// </summary>     
        [ApiFieldMap("SerUpDatetime")]
        public DateTime SerUpDatetime { get; set; }

        /// <summary>
        /// 服务发布时间        
        /// </summary>    
        [ApiFieldMap("SerDate")]
        public DateTime SerDate { get; set; }

        /// <summary>
        /// 是否可用        
        /// </summary>    
        [ApiFieldMap("IsEnabled")]
        public Boolean IsEnabled { get; set; }

        /// <summary>
        /// 排序        
        /// </summary>
        [ApiFieldMap("Sort")]
        public int Sort { get; set; }

        /// <summary>
        /// 版本        
        /// </summary>
        [ApiFieldMap("Ver")]
        public string Ver { get; set; }

        /// <summary>
        /// 标签        
        /// </summary>
        [ApiFieldMap("Tag")]
        public string Tag { get; set; }

        /// <summary>
        /// 服务分类排序        
        /// </summary>
        [ApiFieldMap("CategorySort")]
        public int CategorySort { get; set; }

        /// <summary>
        /// 是否含服务链接        
        /// </summary>
        [ApiFieldMap("IsLink")]
        public Boolean IsLink { get; set; }

        /// <summary>
        /// 业务数据        
        /// </summary>
        public JSONObject Data { get; set; }
    }

    /// <summary>
    /// 云服务消息
    /// </summary>
    public class CloudServiceMessage
    {

        /// <summary>
        /// 接收人
        /// </summary>        
        public Int32[] UserIds { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>     
        public String Title { get; set; }


        /// <summary>
        /// 多语言消息内容
        /// </summary>
        public LocaleValue Content_L { get; set; }

        /// <summary>
        /// 多语言消息标题
        /// </summary>     
        public LocaleValue Title_L { get; set; }

        /// <summary>
        /// 消息通道
        /// </summary>
        public CloudServiceMessageChannel MessageChannel { get; set; }
    }

    /// <summary>
    /// 云服务接收消息通道
    /// </summary>
    public class CloudServiceMsgRecevierSetting
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public Int32 UserId { get; set; }
    }

    /// <summary>
    /// 集成中心跨账套/拉式消息
    /// </summary>
    public class CloudServiceNoticeMessage
    {
        /// <summary>
        /// 接收人
        /// </summary>
        public int RecevierId { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>     
        public String Title { get; set; }


        /// <summary>
        /// 多语言消息内容
        /// </summary>
        public LocaleValue Content_L { get; set; }

        /// <summary>
        /// 多语言消息标题
        /// </summary>     
        public LocaleValue Title_L { get; set; }
    }

    /// <summary>
    /// 云服务状态
    /// </summary>
    public class CloudServiceState : CloudServiceInfo
    {
        /// <summary>
        /// 是否订阅
        /// </summary>
        public bool IsSubscribed { get; set; }

        /// <summary>
        /// 订阅用户
        /// </summary>
        public int SubscriberId { get; set; }

        /// <summary>
        /// 订阅时间
        /// </summary>
        public DateTime SubscriberDate { get; set; }
    }

    /// <summary>
    /// 云服务订阅信息
    /// </summary>
    public class CloudServiceSubscribeInfo
    {
        /// <summary>
        /// 订阅Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 服务Id（数据库ID）
        /// </summary>
        public int SerId { get; set; }    
        
        /// <summary>
        /// 订阅状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 订阅用户 自建云使用
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 订阅服务（SerDto Id）
        /// </summary>
        public string ServiceId { get; set; }
    }
}
