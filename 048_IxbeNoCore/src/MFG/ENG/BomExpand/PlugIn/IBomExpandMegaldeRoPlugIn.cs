using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;
using IxbeNo.Core.MFG.ENG.ParamOption;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn
{
    /// <summary>
    /// 展BOM服务插件
    /// </summary>
    public interface IBomExpandMegaldeRoPlugIn
    {

        /// <summary>
        /// 初始化上下文
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>开启的Task需要传递的上下文数据在此处进行构建，供BomExpandTaskCreated调用只对子线程生效，主线程上下文数据直接设置即可。</remarks>
        void InitializeContext(InitializeDataPolicyEventArgs e);


        /// <summary>
        /// 单笔BOM展开前
        /// </summary>
        /// <param name="e"></param>
        void BeforeBomExpand(BeforeBomExpandEventArgs e);

        /// <summary>
        /// 单笔BOM展开后
        /// </summary>
        /// <param name="e"></param>
        void AfterBomExpand(AfterBomExpandEventArgs e);


        /// <summary>
        /// 创建展开结果行前
        /// </summary>
        /// <param name="e"></param>
        void BeforeCreateExpandResult(BeforeCreateResultRowEventArgs e);

        /// <summary>
        /// 创建展开结果行后
        /// </summary>
        /// <param name="e"></param>
        void AfterCreateExpandResult(BomExpandDataEventArgs e);



        /// <summary>
        /// 获取供应来源信息
        /// </summary>
        /// <param name="e"></param>
        void OnGetSupplySourceInfo(SupplySourceInfoEventArgs e);

        /// <summary>
        /// 获取子项节点BOM信息
        /// </summary>
        /// <param name="e"></param>
        void OnGetChildBomInfo(ChildBomInfoEventArgs e);
    }

}
