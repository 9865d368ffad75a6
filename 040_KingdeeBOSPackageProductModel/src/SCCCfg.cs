/*
 * Version-control settings taken from an element's text, with a local root path that is kept only
 * at runtime and never serialized.
 */
using System;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    // 版本控制配置节点相关
    [Serializable]
    public class SCCCfg
    {
        [XmlText]
        public string Configure { get; set; }

        [XmlIgnore]
        public string LocalRootPath { get; set; }
    }
}
