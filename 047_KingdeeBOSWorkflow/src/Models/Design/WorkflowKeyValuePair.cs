/*
 * Holds serializable string key/value pairs for design data; ProcessContextKeyValuePair adds a
 * participant type to the same pair.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Models.Design
{
    [Serializable]
    [DataEntityType]
    public class WFKeyValuePair
    {
        public WFKeyValuePair() { }
        [SimpleProperty]
        public string Key { get; set;}
        [SimpleProperty]
        public string Value { get; set; }

    }
    /// <summary>
    /// Inherits Key and Value, so it can stand wherever a WFKeyValuePair is expected.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ProcessContextKeyValuePair : WFKeyValuePair
    {
        public ProcessContextKeyValuePair() { }

        [SimpleProperty]
        public EnumStatus.ParticipantType ParticipantType { get; set; }
    }
}
