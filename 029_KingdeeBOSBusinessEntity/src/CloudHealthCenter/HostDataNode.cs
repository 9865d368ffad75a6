/*
 * Data shapes for a host tree view. HostDataNode is one tree node with its id, parent id, level
 * code, depth and root flag, plus an attached JSON object and a HostNodeState. HostDataNodeInfo
 * holds CPU and memory usage and turns them into a client JSON object with localized captions.
 */
using Newtonsoft.Json;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    public class HostDataNode
    {
        /// <summary>
        /// Nodes start visible, so a caller must clear FVISIBLE explicitly to hide one.
        /// </summary>
        public HostDataNode()
        {
            this.FVISIBLE = true;
        }

        public string FDEPTID { get; set; }
        public int FDEPTH { get; set; }
        public int FISROOT { get; set; }
        public string FLEVELCODE { get; set; }
        public string FPARENTID { get; set; }
        public string FNAME { get; set; }
        public bool FVISIBLE { get; set; }

        public string LINKTEXT { get; set; } //链接文字
        public string PERIMAGE { get; set; } //文件路径

        public Kingdee.BOS.JSON.JSONObject ENTITY { get; set; } //JSon信息，为了其他属性使用

        public HostNodeState HostNodeState { get; set; }//运行状态信息，为了其他属性使用
    }

    /// <summary>
    /// 主机节点信息
    /// </summary>
    public class HostDataNodeInfo
    {
        int _cpuUsage = 0;

        int _memoryUsage = 0;

        /// <summary>
        /// The caption is looked up through ResManager on every read rather than stored.
        /// </summary>
        public string CPUUsageCaption { get { return ResManager.LoadKDString("CPU利用率", "002015000003750", SubSystemType.BOS); } }
        public int CPUUsage { get { return _cpuUsage; } set { _cpuUsage = value; } }

        public string MemoryUsageCaption { get {  return ResManager.LoadKDString("内存利用率", "002015000003751", SubSystemType.BOS); } }
        public int MemoryUsage { get { return _memoryUsage; } set { _memoryUsage = value; } }


        public HostDataNodeInfo(int cpuUsage, int memoryUsage)
        {
            _cpuUsage = cpuUsage;
            _memoryUsage = memoryUsage;
        }

        /// <summary>
        /// 转换成客户端Json.
        /// </summary>
        /// <param name="info">HostDataNodeInfo.</param>
        /// <returns>Kingdee.BOS.JSON.JSONObject.</returns>
        public static Kingdee.BOS.JSON.JSONObject ToClinetJson(HostDataNodeInfo info)
        {
            // Keys pair up by suffix: ConMarkCaption1 goes with ConMark1 for CPU, and
            // ConMarkCaption2 with ConMark2 for memory. Usage values go out unchanged with no
            // range check, and a null info throws.
            var json = new Kingdee.BOS.JSON.JSONObject();
            json["ConMarkCaption1"] = info.CPUUsageCaption;
            json["ConMark1"] = info.CPUUsage;

            json["ConMarkCaption2"] = info.MemoryUsageCaption;
            json["ConMark2"] = info.MemoryUsage;

            return json;
        }
    }
}
