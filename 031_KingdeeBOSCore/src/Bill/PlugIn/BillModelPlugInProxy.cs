/*
 * Relays bill-model events from the host to the loaded plug-ins that implement IBillModelPlugIn.
 * The property picks those plug-ins out of the inherited PlugIns collection once and keeps the
 * result. Every Fire method then walks that list in collection order and calls the matching
 * plug-in method with the caller's argument object. One argument object is handed to each plug-in
 * in turn, so a value an earlier plug-in sets on it is what later plug-ins and the caller see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 单据模型插件代理集合类
    /// </summary>
    public class BillModelPlugInProxy : DynamicFormModelPlugInProxy
    {
        #region 属性
        /// <summary>
        /// Cache of the filtered list; it stays null until the property is first read.
        /// </summary>
        private IEnumerable<IBillModelPlugIn> _billModelPlugIns;

        public IEnumerable<IBillModelPlugIn> BillModelPlugIns
        {
            get
            {
                // The filter runs only on the first read, and ToArray fixes the result, so
                // plug-ins added to PlugIns after that read are not included. Example: with three
                // plug-ins of which two implement IBillModelPlugIn, the array holds those two in
                // their original order.
                return _billModelPlugIns ??
                       (_billModelPlugIns =
                        PlugIns.Where(p => p is IBillModelPlugIn).Select(p => (IBillModelPlugIn)p).ToArray());
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 单据加载插件事件
        /// </summary>
        public void FireLoadData(LoadDataEventArgs e)
        {
            // An exception thrown by a plug-in leaves this loop, so plug-ins after it in the list
            // are not called.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.LoadData(e);
            }
        }
        /// <summary>
        /// 单据加载后插件事件
        /// </summary>
        public void FireAfterLoadData(EventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.AfterLoadData(e);
            }
        }

        /// <summary>
        /// 单据保存前插件事件
        /// </summary>
        public void FireBeforeSave(BeforeSaveEventArgs e)
        {
            // Runs before the save; each plug-in in turn sees and can change the same
            // BeforeSaveEventArgs instance.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.BeforeSave(e);
            }
        }

        /// <summary>
        /// 单据保存失败
        /// </summary>
        public void FireSaveBillFailed(SaveBillFailedEventArgs e)
        {
            // Fires when saving fails and is separate from FireAfterSaveFailed; the order between
            // the two is set by the caller.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.SaveBillFailed(e);
            }
        }

        /// <summary>
        /// 单据保存后插件事件
        /// </summary>
        public void FireAfterSave(AfterSaveEventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.AfterSave(e);
            }
        }

        /// <summary>
        /// 单据保存失败后插件事件
        /// </summary>
        public void FireAfterSaveFailed(AfterSaveFailedEventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.AfterSaveFailed(e);
            }
        }

        /// <summary>
        /// 单据提交前插件方法
        /// </summary>
        public void FireBeforeSubmit(BeforeSubmitEventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.BeforeSubmit(e);
            }
        }

        /// <summary>
        /// 单据提交后插件方法
        /// </summary>
        public void FireAfterSubmit(AfterSubmitEventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.AfterSubmit(e);
            }
        }

        /// <summary>
        /// 复制单据数据插件事件方法
        /// </summary>
        public void FireCopyData(CopyDataEventArgs e)
        {
            // FireCopyData and FireAfterCopyData take the same argument type, so a caller can pass
            // one CopyDataEventArgs instance through both stages.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.CopyData(e);
            }
        }

        /// <summary>
        /// 复制单据数据后插件事件方法
        /// </summary>
        public void FireAfterCopyData(CopyDataEventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.AfterCopyData(e);
            }
        }
        /// <summary>
        /// 单据修改状态调用前调用事件方法（WebAPI使用）
        /// </summary>
        public void FireBeforeSetStatus(BeforeSetStatusEventArgs e)
        {
            // Like the other Fire methods, this returns nothing; whatever the plug-ins write into
            // the arguments is left for the caller to read after the loop.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.BeforeSetStatus(e);
            }
        }
        /// <summary>
        /// 单据修改状态调用后调用事件方法（WebAPI使用）
        /// </summary>
        public void FireAfterSetStatus(AfterSetStatusEventArgs e)
        {
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.AfterSetStatus(e);
            }
        }
        /// <summary>
        /// 导入进行数据校验后插件事件方法
        /// </summary>
        public void FireVerifyImportData(VerifyImportDataArgs e)
        {
            // Each plug-in gets the same VerifyImportDataArgs, so what one plug-in records on it
            // is visible to the next.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.VerifyImportData(e);
            }
        }

        /// <summary>
        /// 导入获取基础资料取数方式前的插件事件方法
        /// </summary>
        public void FireBeforeImportGetBaseDataUseOrg(BeforeGetBaseDataUseOrgArgs e)
        {
            // Uses the same cached list as every other Fire method, so it reaches the same
            // plug-ins the first Fire call reached.
            foreach (IBillModelPlugIn p in BillModelPlugIns)
            {
                p.BeforeImportGetBaseDataUseOrg(e);
            }
        }
        #endregion
    }
}
