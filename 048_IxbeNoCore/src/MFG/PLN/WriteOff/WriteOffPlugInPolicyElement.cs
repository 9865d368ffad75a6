/*
 * Write-off policy element that names its policy implementation by an assembly-qualified type
 * string and carries a list of platform plug-in descriptors in Plugs.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;

namespace IxbeNo.Core.MFG.PLN.WriteOff
{
    [Serializable]
    [DataEntityType]
    public class WriteOffPlugInPolicyElement : AbstractWriteOffPolicyElement
    {
        /// <summary>
        /// Neither constructor creates Plugs, so the list stays null until it is assigned.
        /// </summary>
        public WriteOffPlugInPolicyElement()
        {
        }

        public WriteOffPlugInPolicyElement(string key)
            : base(key)
        {
        }

        public override string WriteOffPolicyTypeName
        {
            get { return "IxbeNo.MFG.PLN.App.Core.WriteOff.WriteOffPlugInPolicy,IxbeNo.MFG.PLN.App.Core"; }
        }

        /// <summary>
        /// 插件列表
        /// </summary>
        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> Plugs { get; set; }
    }
}
