/*
 * Describes one resource entry, identified by Key within a category. Its image is resolved either
 * from a static map shared by all instances or through ResManager.LoadImage. Descriptions are held
 * per language in a lazily created dictionary with the same keys as ResourceCategory.Name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.ElementPropertyMetadata
{
    /// <summary>
    /// 描述资源数据的实体类
    /// </summary>
    public class ResourceData
    {
        /// <summary>
        /// Static, so a single key-to-image map is shared by every ResourceData instance.
        /// </summary>
        private static Dictionary<String, Image> m_dctAllImageResource = new Dictionary<string, Image>();
        

        /// <summary>
        /// 资源所属分类的编号
        /// </summary>
        public int CategoryID { get; set; }

        /// <summary>
        /// 资源键值
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 资源名称的索引
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 资源文件的格式
        /// </summary>
        public int FileFormat { get; set; }

        /// <summary>
        /// 图片资源
        /// </summary>
        public Image Image
        {
            get
            {
                // Key is used as the dictionary key, so a null Key makes ContainsKey throw
                // ArgumentNullException. A key that is absent from the map goes to
                // ResManager.LoadImage instead.
                if (m_dctAllImageResource.ContainsKey(this.Key))
                {
                    return m_dctAllImageResource[this.Key];
                }
                else
                {
                    return ResManager.LoadImage(this.Key);
                }                
            }
        }

        private Dictionary<string, string> dctDescription;
        /// <summary>
        /// 描述
        /// </summary>
        public Dictionary<string, string> Description
        {
            get
            {
                // Same lazy pattern as ResourceCategory.Name: the three language entries start as
                // empty strings.
                if (dctDescription == null)
                {
                    dctDescription = new Dictionary<string, string>();
                    dctDescription[MultiLangKey.Lang_CHS] = string.Empty;
                    dctDescription[MultiLangKey.Lang_CHT] = string.Empty;
                    dctDescription[MultiLangKey.Lang_EN] = string.Empty;
                }
                return dctDescription;
            }
        }

        /// <summary>
        /// 转化为字符串返回的方法
        /// </summary>
        public override string ToString()
        {
            // Returns Key, so lists and debug views show the resource by its key.
            return Key;
        }
    }
}
