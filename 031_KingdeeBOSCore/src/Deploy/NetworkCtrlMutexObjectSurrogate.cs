/*
 * Holds a serializable copy of a network-control mutex pairing: its own id, the network-control
 * object id and the mutex object id.
 */
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class NetworkCtrlMutexObjectSurrogate
    {
        public NetworkCtrlMutexObjectSurrogate() { }

        /// <summary>
        /// Copies the three ids as they are; a null source throws with a localized message before
        /// anything is read.
        /// </summary>
        public NetworkCtrlMutexObjectSurrogate(NetworkCtrlMutexObject mutexObj)
        {
            if (mutexObj == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("网络互斥对象为Null", "002024030011536", SubSystemType.FORM));
            }
            this.Id = mutexObj.Id;
            this.NetCtrlID = mutexObj.NetCtrlId;
            this.MutexObjID = mutexObj.MutexObjId;
        }

        /// <summary>
        /// 内码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 网控对象ID
        /// </summary>
        public string NetCtrlID { get; set; }

        /// <summary>
        /// 互斥对象ID
        /// </summary>
        public string MutexObjID { get; set; }

    }
}
