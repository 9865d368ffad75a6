using System;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 打印操作附加参数
    /// </summary>
    [Serializable]
    public class PrintOperationParam
    {
        /// <summary>
        /// 是否启用打印模板设计
        /// </summary>
        public bool EnablePrintTemplate { get; set; }        
    }
}
