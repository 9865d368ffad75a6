/*
 * Holds a serializable KeyWord and Value pair of strings, each marked with an empty-string default
 * value.
 */
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Kingdee.BOS.Mobile.Web.Report
{
    [Serializable]
    public class MobileFilterRow
    {
        [SimpleProperty]
        [DefaultValue("")]
        public string KeyWord { get; set; }

        [DefaultValue("")]
        [SimpleProperty]
        public string Value { get; set; }
    }
}
