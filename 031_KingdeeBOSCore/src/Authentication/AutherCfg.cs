/*
 * Defines XML-serializable authentication settings: a root holds a list of services, each with
 * Name and Type attributes and its own list of plug-ins, which also carry Name and Type
 * attributes. Each constructor starts its list empty, so an absent list element leaves an empty
 * list instead of null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.Authentication
{
    [XmlRoot("AutherCfg")]
    public class AutherCfg
    {
        public AutherCfg()
        {
            Authers = new List<AutherServiceCfg>();
        }
        public List<AutherServiceCfg> Authers { get; set; }
    }

    [XmlRoot("AutherServiceCfg")]
    public class AutherServiceCfg
    {
        public AutherServiceCfg()
        {
            PlugIns = new List<AutherPlugInCfg>();
        }
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        public List<AutherPlugInCfg> PlugIns { get; set; }
    }

    [XmlRoot("AutherPlugInCfg")]
    public class AutherPlugInCfg
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
    }
}
