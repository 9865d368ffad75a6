/*
 * Reserve policy element that carries plug-in definitions in Plugs and names the plug-in policy
 * class to load.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FormElement;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 预留插件的策略信息
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ReservePlugInPolicyElement : AbstractReservePolicyElement
    {
        /// <summary>
        /// 插件信息
        /// </summary>
        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> Plugs { get; set; }

        #region 构造函数
        /// <summary>
        /// Neither constructor creates the Plugs list, so it stays null until a caller or a
        /// deserialiser assigns it.
        /// </summary>
        public ReservePlugInPolicyElement()
        {
        }

        public ReservePlugInPolicyElement(string key)
            : base(key)
        {
        }
        #endregion 构造函数

        /// <summary>
        /// A fixed type and assembly name, from the same assembly as the policy named by
        /// ReserveDefaultPolicyElement.
        /// </summary>
        public override string ReservePolicyTypeName
        {
            get { return "IxbeNo.MFG.PLN.App.Core.Reserve.ReservePlugInPolicy,IxbeNo.MFG.PLN.App.Core"; }
        }

    }

}
