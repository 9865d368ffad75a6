using System;

namespace Kingdee.BOS.Mobile.Stat
{
    /// <summary>
    /// Serializable so these averages and counts can be passed or stored as a whole.
    /// </summary>
    [Serializable]
    public class WorkFlowStat
    {
        ///<summary>
        ///平均处理时间
        ///</summary>
        public double ProcAvgCost { get; set; }
        ///<summary>
        ///平均流转时间
        ///</summary>
        public double AssignAvgCost { get; set; }
        ///<summary>
        ///平均移动端流转时间
        ///</summary>
        public double MobAvgCost { get; set; }
        ///<summary>
        ///平均PC端流转时间
        ///</summary>
        public double PCAvgCost { get; set; }
        ///<summary>
        ///总单据数
        ///</summary>
        public int AllHandleTime { get; set; }
        ///<summary>
        ///通过移动端处理的单据数
        ///</summary>
        public int MobHandleTime { get; set; }

    }
}
