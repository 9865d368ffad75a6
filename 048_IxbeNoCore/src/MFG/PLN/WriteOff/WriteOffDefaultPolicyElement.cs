/*
 * Default write-off policy element: it names its policy implementation by an assembly-qualified
 * type string and carries the run settings in WriteOffArgs.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;

namespace IxbeNo.Core.MFG.PLN.WriteOff
{
    /// <summary>
    /// 默认对账实现
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class WriteOffDefaultPolicyElement : AbstractWriteOffPolicyElement
    {
        /// <summary>
        /// The string has the form full type name, comma, assembly name; renaming that type or
        /// assembly means changing it here.
        /// </summary>
        public override string WriteOffPolicyTypeName => "IxbeNo.MFG.PLN.App.Core.WriteOff.WriteOffDefaultPolicy,IxbeNo.MFG.PLN.App.Core";

        /// <summary>
        /// 构造函数
        /// </summary>
        public WriteOffDefaultPolicyElement()
        {
            
        }

        public WriteOffDefaultPolicyElement(string key) : base(key)
        {
            
        }

        public WriteOffArg WriteOffArgs { get; set; }
    }
}
