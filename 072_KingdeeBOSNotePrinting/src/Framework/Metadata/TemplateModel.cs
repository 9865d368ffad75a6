/*
 * TemplateModel keeps a template's configuration text and code text, and moves them to and from
 * "Config" and "Code" child elements under an XML root supplied by the caller. Load reads those
 * children into the two fields and Save writes the fields back as new children. A new template
 * gets its configuration from InitNewTemplateConfig instead of Load. TemplateModelFactory builds
 * the model from a CreateArg that carries the data manager.
 */
using System.Xml;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Framework.Metadata;

namespace Kingdee.BOS.NotePrinting.Framework.Metadata
{
    /// <summary>
    /// 套打套打模板相关的Model
    /// </summary>
    /// <remarks>
    /// 不包含报表显示相关内容，参考<see cref="ReportOne.Common.ReportModel"/>
    /// </remarks> 
    public class TemplateModel : ReportModel
    {
        public string Config;

        public string Code;

        #region 本体，创建与加载

        internal TemplateModel(IR1DataManager dm) : base(dm)
        {

        }



        internal override void Load(XmlElement xmlRoot)
        {
            // A null root leaves both fields as they were, so loading from nothing is a no-op
            // rather than an error.
            if (xmlRoot == null) return;
            var xmlConfig = xmlRoot["Config"];
            // A missing element leaves its field unchanged; only elements that are present
            // overwrite a value.
            if (xmlConfig != null)
            {
                Config = xmlConfig.InnerText;
            }

            var xmlcode = xmlRoot["Code"];
            if (xmlcode != null)
            {
                Code = xmlcode.InnerText;
            }
        }

        internal override void Save(XmlElement xmlRoot)
        {
            // New elements must come from the root's owner document, so a root without one is
            // skipped instead of failing.
            if (xmlRoot == null || xmlRoot.OwnerDocument == null)
                return;

            // Blank or whitespace-only values are not written, so "  " saved and then loaded comes
            // back as null on a fresh model.
            if (!Config.IsNullOrEmptyOrWhiteSpace())
            {
                var xmlConfig = xmlRoot.OwnerDocument.CreateElement("Config");
                xmlConfig.InnerText = Config;
                // Save appends and never removes existing children, so the root is expected to be
                // empty beforehand.
                xmlRoot.AppendChild(xmlConfig);
            }

            if (!Code.IsNullOrEmptyOrWhiteSpace())
            {
                var xmlcode = xmlRoot.OwnerDocument.CreateElement("Code");
                xmlcode.InnerText = Code;
                xmlRoot.AppendChild(xmlcode);
            }
        }
        /// <summary>
        /// 用于新建模板时，初始化报表模型的模型配置信息
        /// </summary>
        public void InitNewTemplateConfig()
        {
            Config = ConfigUtil.GetConfigContent("VersionCfgInfo");
        }

        #endregion 本体，创建与加载
    }


    internal static class TemplateModelFactory
    {
        public static ReportModel CreateReportModel(CreateArg arg)
        {
            // A null arg passes a null data manager to the base constructor instead of throwing
            // here.
            return new TemplateModel(arg?.DataManager);
        }
    }

    internal class CreateArg
    {
        public IR1DataManager DataManager;
    }
}
