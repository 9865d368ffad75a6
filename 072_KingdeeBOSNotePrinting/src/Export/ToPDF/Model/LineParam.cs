using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    /// <summary>
    /// 描述  划线必须的参数信息
    /// </summary>
    internal class LineParam
    {

        /// <summary>
        ///  key=start      线开始                          value= start
        ///  key=end        线结束 或者虚线的剩余长度         value= end/Null  
        /// </summary>
        internal Dictionary<string, List<Line>> Dic { get; set; }

        /// <summary>
        /// 线厚度 剩余长度
        /// </summary>
        internal double ThicknessVal { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        internal Direction Direction { get; set; }

        /// <summary>
        /// 线截面位置 第几条线
        /// </summary>
        internal double Pos { get; set; }

        /// <summary>
        /// 划线起点
        /// </summary>
        internal double StartVal { get; set; }

        /// <summary>
        /// 划线终点
        /// </summary>
        internal double EndVal { get; set; }

        /// <summary>
        /// 划线颜色
        /// </summary>
        internal ARGB ARGB { get; set; }

        /// <summary>
        /// Y=wide*X
        /// wide 宽度 PDF默认画布顺时针为正方向
        /// </summary>
        internal double OffsetVal { get; set; }

        /// <summary>
        /// 线的类型 实线 虚线
        /// </summary>
        internal LineType LineType { get; set; }

        /// <summary>
        /// 划虚线  描述虚线类型 具体参考 PDF文档
        /// </summary>
        internal double[] DashPattern { get; set; }
    }
}
