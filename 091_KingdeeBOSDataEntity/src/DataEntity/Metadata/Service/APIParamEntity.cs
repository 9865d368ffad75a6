using System;

namespace Kingdee.BOS.DataEntity.Metadata.Service
{
    /// <summary>
    /// One line of a WebAPI parameter explanation: its index ("2", "3.1"...), the parameter name and its description.
    /// </summary>
    [Serializable]
    public class APIParamEntity
    {
        public string Index { get; set; }

        public string Name { get; set; }

        public string value { get; set; }
    }
}
