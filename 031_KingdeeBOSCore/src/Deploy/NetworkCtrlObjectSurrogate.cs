/*
 * Holds a serializable copy of a network-control object for deployment. The copying constructor
 * takes each value across one to one, including the localized name and description and the
 * NetworkCtrlType. The parameterless constructor leaves every property at its default.
 */
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class NetworkCtrlObjectSurrogate
    {
        public NetworkCtrlObjectSurrogate() { }

        /// <summary>
        /// A null source is rejected with a localized message before any property is read. Beyond
        /// that nothing is checked, so empty ids or numbers pass through.
        /// </summary>
        public NetworkCtrlObjectSurrogate(NetworkCtrlObject netCtrlObj)
        {
            if (netCtrlObj == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("网控对象为空", "002024030011539", SubSystemType.FORM));
            }
            this.Id = netCtrlObj.Id;
            this.Start = netCtrlObj.Start;
            this.NetCtrlNumber = netCtrlObj.NetCtrlNumber;
            this.NetCtrlName = netCtrlObj.NetCtrlName;
            this.Description = netCtrlObj.Description;
            this.IsDefault = netCtrlObj.IsDefault;
            this.MetaObjectId = netCtrlObj.MetaObjectId;
            this.OperationId = netCtrlObj.OperationId;
            // Type keeps its enum value as is; no mapping to another code happens here.
            this.Type = netCtrlObj.Type;            
        }

        /// <summary>
        /// 内码
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Boolean Start { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public String NetCtrlNumber { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue NetCtrlName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 业务对象ID
        /// </summary>
        public String MetaObjectId { get; set; }

        /// <summary>
        /// 操作ID
        /// </summary>
        public String OperationId { get; set; }

        /// <summary>
        /// 网控类型
        /// </summary>
        public NetworkCtrlType Type { get; set; }

        /// <summary>
        /// 默认
        /// </summary>
        public Boolean IsDefault { get; set; }

        /// <summary>
        /// 按组织隔离
        /// </summary>
        public Boolean UseOrgIsolation { get; set; }
    }
}
