using System;

namespace IxbeNo.FIN.Core.Attributes
{
    /// <summary>
    /// Attribute：对设置存货核算插件的顺序
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class CheckRepairAttribute : Attribute
    {
        /// <summary>
        /// 执行插件顺序
        /// </summary>
        public int ExecuteSeq { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
