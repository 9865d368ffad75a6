using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 移动端解析条码 返回格式
    /// </summary>
    public class MobileExplainBarCodeResult
    {
        /// <summary>
        /// 解码结果
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// 返回消息
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 条码主值动态类
        /// </summary>
        public DynamicObject BarCodeMain { get; set; }
    }
}
