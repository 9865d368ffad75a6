/*
 * Serializable settings types that describe, for each form field, which masking type applies and
 * which mode is used in each output channel: screen display, print, export and WebAPI.
 * CvpMkRuleInfo and CvpMkRuleDetail list the rules for a masking type. CvpMkServiceContainer turns
 * these rules into service instances. CvpFormSetInfo holds the per-form switches for each channel.
 */
using Kingdee.BOS.Core.Cvp.Mk;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    /// <summary>
    /// 脱敏方案设置基础信息
    /// </summary>
    [Serializable]
    public class CvpMkSchemeInfo
    {
        /// <summary>
        /// The form id and field key identify the field; MkType is the masking type applied to it.
        /// </summary>
        public string FormId { get; set; }
        public string FieldKey { get; set; }
        public string MkType { get; set; }
        /// <summary>
        /// 脱敏模式-界面显示
        /// </summary>
        public string MkForm { get; set; }
        /// <summary>
        /// 脱敏模式-打印
        /// </summary>
        public string MkPrint { get; set; }
        /// <summary>
        /// 脱敏模式-导出
        /// </summary>
        public string MkExport { get; set; }
        /// <summary>
        /// 脱敏模式-webAPI
        /// </summary>
        public string MkWebAPI { get; set; }
    }

    /// <summary>
    /// 脱敏方案设置基础信息
    /// </summary>
    [Serializable]
    public class CvpMkSchemeSetting
    {
        /// <summary>
        /// Same channel modes as CvpMkSchemeInfo, but stored under its own record id and bound to a
        /// scheme by SchemeId.
        /// </summary>
        public string Id { get; set; }
        public string SchemeId { get; set; }
        public string FormId { get; set; }
        public string FieldKey { get; set; }
        /// <summary>
        /// 脱敏模式-界面显示
        /// </summary>
        public string MkForm { get; set; }
        /// <summary>
        /// 脱敏模式-打印
        /// </summary>
        public string MkPrint { get; set; }
        /// <summary>
        /// 脱敏模式-导出
        /// </summary>
        public string MkExport { get; set; }
        /// <summary>
        /// 脱敏模式-webAPI
        /// </summary>
        public string MkWebAPI { get; set; }
    }

    /// <summary>
    /// 脱敏策略和模式数据描述
    /// </summary>
    [Serializable]
    public class CvpMkSchemeMeta
    {
        /// <summary>
        /// Channel modes for one masking type, without a form or field.
        /// </summary>
        public string MkType { get; set; }
        /// <summary>
        /// 脱敏模式-界面显示
        /// </summary>
        public string MkForm { get; set; }
        /// <summary>
        /// 脱敏模式-打印
        /// </summary>
        public string MkPrint { get; set; }
        /// <summary>
        /// 脱敏模式-导出
        /// </summary>
        public string MkExport { get; set; }
        /// <summary>
        /// 脱敏模式-webAPI
        /// </summary>
        public string MkWebAPI { get; set; }
    }

    /// <summary>
    /// Applies one masking type to several field keys of the same form.
    /// </summary>
    [Serializable]
    public class CvpMkFieldSetting
    {
        public string FormId { get; set; }
        public string MkTypeId { get; set; }
        public List<string> FieldKeys { get; set; }
    }

    /// <summary>
    /// 脱敏策略设置
    /// </summary>
    [Serializable]
    public class CvpMkRuleInfo
    {
        public string MkType { get; set; }
        public string RuleId { get; set; }
        public List<CvpMkRuleDetail> MkRules { get; set; }
    }
    /// <summary>
    /// GetCvpMkServices uses MkMode as the service key and Rule as the encoded argument for
    /// InitArgs, so an MkMode with no registered service is skipped.
    /// </summary>
    [Serializable]
    public class CvpMkRuleDetail
    {
        public string MkMode { get; set; }
        public string IsSysPreset { get; set; }
        public string Rule { get; set; }
    }

    /// <summary>
    /// 表单控制的信息
    /// </summary>
    public class CvpFormSetInfo
    {
        /// <summary>
        /// 显示图片需要确认类型信息
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// One switch per output channel, matching the four mode properties of the scheme types.
        /// </summary>
        public bool IsMaskShow { get; set; }
        public bool IsMaskExport { get; set; }
        public bool IsMaskPrint { get; set; }
        public bool IsMaskWebApiQuery { get; set; }

    }
}
