using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;
using IxbeNo.Core.MFG.ENG.ParamOption;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn
{
    /// <summary>
    /// 展BOM服务插件
    /// </summary>
    public interface IBomExpandServicePlugIn 
    {
        /// <summary>
        /// 展BOM前
        /// </summary>
        /// <param name="e"></param>
        void BeforeExpandBom(BomExpandEventArgs e);


        /// <summary>
        /// 展BOM后
        /// </summary>
        /// <param name="e"></param>
        void AfterExpandBom(BomExpandEventArgs e);


        /// <summary>
        /// BOM展开任务开始
        /// </summary>
        /// <param name="e"></param>
        void BomExpandTaskCreated(BomExpandTaskCreatedEventArgs e);


        /// <summary>
        /// BOM展开任务完成
        /// </summary>
        /// <param name="e"></param>
        void BomExpandTaskCompleted(BomExpandTaskEventArgs e);
    }

}
