/*
 * Abstract base for masking schemes: holds the scheme's descriptive fields, decodes its rule
 * parameter into a JSON object for subclasses to read, and by default returns the input of Execute
 * unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Text;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    /// <summary>
    /// 脱敏方案服务（基类）
    /// </summary>
    public abstract class CvpMskBaseService
    {
        protected JSONObject _paramJson;
        private string _rule;
        /// <summary>编码</summary>
        public string FNumber { get; set; }
        /// <summary>名称</summary>
        public string FName { get; set; }
        /// <summary>说明/备注</summary>
        public string FDescription { get; set; }
        /// <summary>系统预置</summary>
        public string FIsSysPreset { get; set; }
        
        /// <summary>脱敏规则</summary>
        public string FRule { get { return _rule; } set { _rule = value; } }
        public string FCvpMkType { get; set; }
        protected CvpMskBaseService(string serviceParam)
        {
            // FRule keeps the raw Base64 text as received, not the decoded JSON.
            _rule = serviceParam;
            // The parameter is Base64 of UTF-8 JSON; when it is null, empty or whitespace nothing
            // is decoded and _paramJson stays null, which subclasses reading it must allow for.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(serviceParam))
            {
                serviceParam = Encoding.UTF8.GetString(Convert.FromBase64String(serviceParam));
                _paramJson = JSONObject.Parse(serviceParam);
            }
        }
        /// <summary>执行服务</summary>
        public virtual object Execute(object inputData)
        {
            return inputData;
        }
    }
}
