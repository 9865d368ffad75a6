using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 业务单据界面类
    /// </summary>
    public interface IBillView : IDynamicFormView
    {
        /// <summary>
        /// Parameters the bill was opened with.
        /// </summary>
        BillOpenParameter OpenParameter { get; }

        /// <summary>
        /// Data model behind this view, typed as IBillModel.
        /// </summary>
        IBillModel Model { get; }

        /// <summary>
        /// List of bill ids available to this view.
        /// </summary>
        IDList IdList { get; }

        /// <summary>
        /// 创建新的Model数据(根据当前数据包创建Model)
        /// </summary>
        void CreateNewModelData();

        /// <summary>
        /// 加载单据数据
        /// </summary>
        void LoadData();

        /// <summary>
        /// 同步控制结果
        /// </summary>
        List<NetworkCtrlResult> NetworkCtrlResults { get; set; }

        /// <summary>
        /// 启动同步控制
        /// </summary>
        /// <returns></returns>
        NetworkCtrlResult StartNetworkCtrl();

        /// <summary>
        /// 提交同步控制
        /// </summary>
        /// <returns></returns>
        bool CommitNetworkCtrl();

        /// <summary>
        /// 重载元数据（代码形态）
        /// 多方案下需要传递布局信息
        /// </summary>
        /// <param name="fm"></param>
        /// <param name="defLayoutKey"></param>
        void ResetCustomMetadata(FormMetadata fm, string defLayoutKey = "", DynamicFormOpenParameter param = null);
    }
}
