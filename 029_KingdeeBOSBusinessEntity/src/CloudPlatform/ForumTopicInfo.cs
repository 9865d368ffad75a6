using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    /// <summary>
    /// Body for publishing a forum topic. Json.NET uses the lowercase property names as keys, so
    /// renaming one changes what is sent. fileNum is set on its own and is never derived from
    /// file.Count, so keep the two in step. file and the string fields are null unless assigned,
    /// and special_extra goes out as 0 (a standard post) when unset.
    /// </summary>
    public class ForumTopicInfo //发布帖子
    {
        /// <summary>
        /// 应用ID,客户端传参
        /// </summary>
        public string appid { get; set; }

        /// <summary>
        /// 云之家用户Id,客户端传参
        /// </summary>	
        public string cloud_uid { get; set; }

        /// <summary>
        /// 云之家签名，客户端传参
        /// </summary>	
        public string authcode { get; set; }

        /// <summary>
        /// 标题
        /// </summary>	
        public string subject { get; set; }

        /// <summary>
        /// 版块ID
        /// </summary>	
        public string fid { get; set; }

        /// <summary>
        /// 贴子类型
        /// </summary>	
        public string typeid { get; set; }

        /// <summary>
        /// 内容
        /// </summary>	
        public string message { get; set; }

        /// <summary>
        /// 贴子类型:0标准贴，1问卷贴，4投票贴，5为活动贴，6交易贴
        /// </summary>	
        public int special_extra { get; set; }

        /// <summary>
        /// 产品编号
        /// </summary>	
        public string productNo { get; set; }

        /// <summary>
        /// 产品名称     
        /// </summary>	
        public string productName { get; set; }

        /// <summary>
        /// 产品版本
        /// </summary>	
        public string productVersion { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>	
        public string productType { get; set; }

        /// <summary>
        /// 产品信息
        /// </summary>	
        public string productInfo { get; set; }

        /// <summary>
        /// 服务到期时间
        /// </summary>	
        public string serviceEndData { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>	
        public string linkname { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>	
        public string linkmobile { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>	
        public string linkmail { get; set; }

        /// <summary>
        /// UTC时间戳,客户端传参
        /// </summary>	
        public string ptime { get; set; }

        /// <summary>
        /// kdPassPortId加密值,客户端传参
        /// </summary>	
        public string sig { get; set; }

        /// <summary>
        /// 附件总量
        /// </summary>	
        public int fileNum { get; set; }

        //上传的文件
        public Dictionary<string, string> file { get; set; }
    }


    /// <summary>
    /// 论坛查询贴子接听交互类
    /// </summary>
    public class ForumTopicList
    {
        /// <summary>
        /// Only kdPassPortId is required. The other two may stay null.
        /// </summary>
        public string kdPassPortId { get; set; }//用户唯一标识，必传
        public string alletrauserId { get; set; }//AlleTra登录用户标识，非必传
        /// <summary>
        /// postIds is a list even for a single post, and it is null when not set.
        /// </summary>
        public List<string> postIds { get; set; }//一般为1条，但也支持批量，OEM客户无需传此项
    }
}
