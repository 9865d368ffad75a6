/*
 * Names a package this one requires, serialized entirely as XML attributes: its id, name, version
 * and LessThenVersion, and whether to install it automatically.
 */
using System;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class RequiredPackage
    {
        [XmlAttribute]
        public string Id { get; set; }
        [XmlAttribute]
        public string Version { get; set; }
        [XmlAttribute]
        public bool AutoInstall { get; set; }
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string LessThenVersion { get; set; }
    }
}
