/*
 * Base class for cloud storage plug-ins that save, copy, delete and download CloudFile objects for
 * one storage service, identified by FileServiceId from the constructor. Subclasses supply the
 * transfer operations, the connection test and the form id. This class supplies XML config parsing
 * into a name-to-text dictionary, an encrypted variant that decodes first, and a default localized
 * form title.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Xml;

namespace Kingdee.BOS.Core.FileServer
{
    public abstract class AbstractCloudStorageServicePlugin : ICloudStorageServicePlugin
    {
        //构造方法
        protected AbstractCloudStorageServicePlugin(int fileServiceId)
	    {
            this.FileServiceId = fileServiceId;
	    }
        /// <summary>
        /// 存储服务Id
        /// </summary>
        public int FileServiceId { get; set; }

        public abstract bool TestConnect(JSONArray jArray);

        public virtual bool CopyFile(Context ctx, CloudFile file)
        {
            // By default copying is reported as failed; only subclasses that override this copy
            // files.
            return false;
        }

        public abstract string SaveFile(Context ctx, CloudFile file);

        public abstract bool DeleteFile(Context ctx, CloudFile file);

        public abstract byte[] DownloadFile(Context ctx, CloudFile file);

        /// <summary>
        /// 文件断点下载
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="file">文件对象</param>
        /// <returns></returns>
        public abstract byte[] DownloadFileByPart(Context ctx, CloudFile file);

        /// <summary>
        /// 将config的xml转换成字典集合
        /// </summary>
        /// <param name="configXml">XML字符串</param>
        /// <returns><![CDATA[˜ Dictionary<string, string>]]></returns>
        public virtual Dictionary<string, string> ParseConnConfig(string configXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Malformed XML makes LoadXml throw; nothing here catches it.
            xmlDoc.LoadXml(configXml);
            // The root element must be named ConfigMetadata, or the result is empty. Example:
            // <ConfigMetadata><Bucket>b1</Bucket></ConfigMetadata> gives {"Bucket": "b1"}.
            XmlNode rootNode = xmlDoc.SelectSingleNode("ConfigMetadata");
            Dictionary<string, string> configData = new Dictionary<string, string>();
            if (rootNode != null && rootNode.ChildNodes.Count > 0)
            {
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    // Children are keyed by element name, so a repeated name keeps only its last
                    // value.
                    configData[node.Name] = node.InnerText;
                }
            }
            return configData;
        }

        /// <summary>
        /// 解密并读入config,将config的xml转换成字典集合
        /// </summary>
        /// <param name="encConfigXml">加密后的XML字符串</param>
        /// <returns></returns>
        public virtual Dictionary<string, string> ParseEncConnConfig(string encConfigXml)
        {
            // Empty or whitespace input throws a KDException naming this FileServiceId instead of
            // returning an empty dictionary.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(encConfigXml))
            {
                throw new KDException("ParseConnConfig",
                    ResManager.LoadKDString(string.Format("编码为 {0} 的存储配置项为空，请正确配置后再使用。", this.FileServiceId), "00215199000009540"));
            }
            // Removes the <xml> wrapper text, then decodes the rest into the plain ConfigMetadata
            // XML that is parsed below.
            encConfigXml = encConfigXml.Replace("<xml>", "").Replace("</xml>", "");
            encConfigXml = ObjectUtils.GetString(EncryptDecryptUtil.Decode(encConfigXml));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(encConfigXml);
            XmlNode rootNode = xmlDoc.SelectSingleNode("ConfigMetadata");
            Dictionary<string, string> configData = new Dictionary<string, string>();
            if (rootNode != null && rootNode.ChildNodes.Count > 0)
            {
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    configData[node.Name] = node.InnerText;
                }
            }
            return configData;
        }

        public virtual LocaleValue GetFormTitle(Context ctx)
        {
            // Uses the current user's LCID as the locale of the returned title.
            return new LocaleValue(ResManager.LoadKDString("云存储列表", "00215199000005711"), ctx.UserLocale.LCID);
        }

        public abstract string GetFormId();
    }
}
