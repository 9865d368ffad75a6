using System;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 单据模型插件
    /// </summary>
    public interface IBillModelPlugIn
    {
        /// <summary>
        /// 单据加载数据
        /// </summary>
        void LoadData(LoadDataEventArgs e);
        /// <summary>
        /// 单据数据加载后
        /// </summary>
        void AfterLoadData(EventArgs e);
        /// <summary>
        /// 单据保存前
        /// </summary>
        void BeforeSave(BeforeSaveEventArgs e);
        /// <summary>
        /// 单据保存失败后
        /// </summary>
        void SaveBillFailed(SaveBillFailedEventArgs e);
        /// <summary>
        /// 保存单据后
        /// </summary>
        void AfterSave(AfterSaveEventArgs e);
        /// <summary>
        /// 保存单据失败后
        /// </summary>
        void AfterSaveFailed(AfterSaveFailedEventArgs e);
        /// <summary>
        /// 单据提交前
        /// </summary>
        void BeforeSubmit(BeforeSubmitEventArgs e);
        /// <summary>
        /// 单据提交后
        /// </summary>
        void AfterSubmit(AfterSubmitEventArgs e);
        /// <summary>
        /// 单据复制数据
        /// </summary>
        void CopyData(CopyDataEventArgs e);
        /// <summary>
        /// 单据复制后数据
        /// </summary>
        void AfterCopyData(CopyDataEventArgs e);
        /// <summary>
        /// 单据操作前
        /// </summary>
        void BeforeSetStatus(BeforeSetStatusEventArgs e);
        /// <summary>
        /// 单据操作后
        /// </summary>
        void AfterSetStatus(AfterSetStatusEventArgs e);
        /// <summary>
        /// 数据导入时，检查数据逻辑性
        /// </summary>
        void VerifyImportData(VerifyImportDataArgs e);

        /// <summary>
        /// Runs during import before the use organisation of base data is found, so the plug-in can
        /// change it.
        /// </summary>
        void BeforeImportGetBaseDataUseOrg(BeforeGetBaseDataUseOrgArgs e);
    }
}
