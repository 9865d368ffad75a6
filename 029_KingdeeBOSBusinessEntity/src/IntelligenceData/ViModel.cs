/*
 * Holds the request and result shapes for intelligent form recognition. ViTemplateRequestInfo asks
 * by user token, host URL and form ID, and ViTemplateSchemeInfo groups ViTemplateInfo entries
 * under a scheme. ViRecognizeRequestInfo adds a template code and an image, given either as a URL
 * or as Base64 text. ViRecognizeInfo splits the result into text data keyed by string and table
 * data held as lists of string cells, and each part has config entries that map a recognized field
 * to entity and field keys.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.IntelligenceData
{
    /// <summary>
    /// 智能表单模板请求模型
    /// </summary>
    public class ViTemplateRequestInfo
    {
        public string UserToken { get; set; }
        public string AlleTraHostUrl { get; set; }
        public string FormId { get; set; }
    }

    public class ViTemplateSchemeInfo
    {
        public string SchemeName { get; set; }
        public string SchemeCode { get; set; }
        public string Description { get; set; }
        public List<ViTemplateInfo> SimpleOcrTemplateDTOList { get; set; }
    }

    public class ViTemplateInfo
    {
        public string TemplateName { get; set; }
        public string TemplateCode { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// 智能识别请求模型
    /// </summary>
    public class ViRecognizeRequestInfo
    {
        public string UserToken { get; set; }
        public string AlleTraHostUrl { get; set; }
        public string FormId { get; set; }
        public string TemplateCode { get; set; }
        public string ImageUrl { get; set; }
        public string ImageBase64 { get; set; }
    }

    /// <summary>
    /// 智能识别返回结果模型
    /// </summary>
    public class ViRecognizeInfo
    {
        public ViRecognizeTextResult TextResult { get; set; }
        public ViRecognizeTableResult TableResult { get; set; }
        public string ImagePath { get; set; }
    }

    /// <summary>
    /// SaaS智能识别返回结果TextResult模型
    /// </summary>
    public class ViRecognizeTextResult
    {
        /// <summary>
        /// Recognized text values are keyed by string, so each key appears at most once.
        /// </summary>
        public Dictionary<string, string> Data { get; set; }
        public List<ViRecognizeConfig> Config { get; set; }
    }

    /// <summary>
    /// 智能识别返回结果TableResult模型
    /// </summary>
    public class ViRecognizeTableResult
    {
        /// <summary>
        /// Table data is a list of string lists, and each part's Config describes how its cells map
        /// to business fields.
        /// </summary>
        public List<List<string>> Data { get; set; }
        public List<ViRecognizeConfig> Config { get; set; }
    }

    /// <summary>
    /// 智能识别返回结果Config模型
    /// </summary>
    public class ViRecognizeConfig
    {
        public string TemplateCode { get; set; }
        public string DistinguishField { get; set; }
        public string BusinessField { get; set; }
        public string BusinessFieldName { get; set; }
        public string EntityKey { get; set; }
        public string FieldKey { get; set; }
        public string RefFieldKey { get; set; }
        /// <summary>
        /// JsonIndex is an int, so it stays 0 when the input does not supply it.
        /// </summary>
        public int JsonIndex { get; set; }
    }
}
