/*
 * Serializable validity flag, with a global data center id and a server info tag.
 */
namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    [System.Serializable]
    public class MCDataCenterState
    {
        public bool IsVaild { get; set; }
        //全局数据中心
        public string GlobalDCID { get; set; }
        //服务器信息
        public string ServerInfoTag { get; set; }
    }
}
