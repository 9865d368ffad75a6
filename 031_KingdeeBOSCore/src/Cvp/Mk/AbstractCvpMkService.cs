/*
 * Base class for masking services. An instance comes from CreateNewInstance and is then configured
 * through InitArgs. InitParam keeps the raw argument in FRule and parses its Base64-decoded UTF-8
 * text as JSON into _paramJson for subclasses to read. The default Execute returns its input
 * unchanged.
 */
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Text;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    public abstract class AbstractCvpMkService
    {
        /// <summary>
        /// Set only by InitParam, and only for a non-blank argument; otherwise it keeps its
        /// previous value, which is null on a fresh instance.
        /// </summary>
        protected JSONObject _paramJson;

        /// <summary>
        /// 脱敏规则编码
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 脱敏规则名称
        /// </summary>
        public string FName { get; set; }
        /// <summary>
        /// 脱敏规则描述
        /// </summary>
        public string FDescription { get; set; }

        public string FIsSysPreset { get; set; }

        private string _rule;
        public string FRule
        {
            get
            {
                return _rule;
            }
            set
            {
                _rule = value;
            }
        }



        public abstract string GetServiceKey();
        public abstract AbstractCvpMkService CreateNewInstance();

        /// <summary>
        /// _rule is set before decoding, so FRule always returns the encoded form. Input that is
        /// not valid Base64 makes Convert.FromBase64String throw a FormatException.
        /// </summary>
        private void InitParam(string serviceParam)
        {
            _rule = serviceParam;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(serviceParam))
            {
                serviceParam = Encoding.UTF8.GetString(Convert.FromBase64String(serviceParam));
                _paramJson = JSONObject.Parse(serviceParam);
            }
        }

        public virtual void InitArgs(string serviceParam)
        {
            InitParam(serviceParam);
        }

        public virtual object Execute(object inputData)
        {
            // 基础脱敏不需要处理
            return inputData;
        }

    }
}
