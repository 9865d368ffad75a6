using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.K3BD.Advertisements
{
    /// <summary>
    /// 上传消息的模型
    /// </summary>
    public class AdvData
    {
        /// <summary>
        /// 消息
        /// </summary>
        public Advertisement Advertisement { get; set; }
        /// <summary>
        /// 推送的人
        /// </summary>
        public List<string> PassportIds { get; set; }
    }

    /// <summary>
    /// 广告信息
    /// </summary>
    public class Advertisement
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 类型:S-系统公告;A-管理员公告
        /// </summary>
        public Char Type { get; set; }
        /// <summary>
        /// 链接
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime PublishTime { get; set; }
    }

    /// <summary>
    /// Generic reply wrapper. Code is 200 on success and 500 on failure; Message explains it. Data
    /// is typed as object, so its real shape depends on the call and callers must convert it to the
    /// expected type before use.
    /// </summary>
    public class HttpResult
    {
        /// <summary>
        /// 响应码，200-请求成功;500-请求失败
        /// </summary>
        public int Code { get; set; }
        /// <summary>
        /// 响应码对应信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public Object Data { get; set; }
    }


    /// <summary>
    /// 我的广告查询条件
    /// </summary>
    public class QueryInput
    {
        /// <summary>
        /// SaaS应用ID
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// SaaS应用密码
        /// </summary>
        public string AppSecret { get; set; }
        /// <summary>
        /// SaaS产品实例编码
        /// </summary>
        public string Prod_Inst_Code { get; set; }
    }
}
