/*
 * Serializable record pairing a form id and field key with a control-type code held as text.
 */
using System;

namespace Kingdee.BOS.Core
{
    [Serializable]
    public class FieldFuncControlInfo
    {
        public string FormId { get; set; }

        public string FieldKey { get; set; }

       
       
        public string ControlType { get; set; }
    }
}
