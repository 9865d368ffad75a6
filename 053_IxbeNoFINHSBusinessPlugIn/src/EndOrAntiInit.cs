/*
 * Sets up the inventory-costing end-initialization and anti-initialization page. InitParametrs
 * fixes the subsystem category and the form id that the base class works with. Each start method
 * runs a view-only license check and then hands its parameters to the same service call.
 * GetMutexNetControlResult builds the network-control check that keeps this operation from running
 * alongside the opening-value calculation. That check loads the current form from BusinessFormId,
 * so it depends on InitParametrs having set that id first.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.Business.PlugIn.CostRelated;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.Core.Object;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.NetworkCtrl;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    public class EndOrAntiInit : AbstractEndOrAntiInit
    {
        #region 参数初始化
        /// <summary>
        /// 参数初始化
        /// </summary>
        protected override void InitParametrs()
        {
            this.SystemCategory = "HS".ToString();
            // This id is also what GetMutexNetControlResult loads as the current form's metadata.
            this.BusinessFormId = FormIdConst.HS_EndOrAntiInit;
        }
        #endregion
        //初始化
        protected override IOperationResult StartAntiInit(EndOrAntiInitParameters antiInitPara)
        {
            // 插件只读控制
            LicenseVerifier.CheckViewOnlyOperation(Context, ResManager.LoadKDString("结束初始化", "003043000000442", SubSystemType.FIN));
            // Both start overrides call the same Start method, so any difference between the two
            // operations can only come from the parameters object passed in.
            return EndOrAntiInitServiceHelper.Start(this.Context, antiInitPara);
        }

        //反初始化
        protected override IOperationResult StartEndInit(EndOrAntiInitParameters endInitPara)
        {
            // 插件只读控制
            LicenseVerifier.CheckViewOnlyOperation(Context, ResManager.LoadKDString("反初始化", "003043000000445", SubSystemType.FIN));
            // Same service entry as StartAntiInit; only the license message text and the parameter
            // object differ.
            return EndOrAntiInitServiceHelper.Start(this.Context, endInitPara);
        }
        /// <summary>
        /// 获取联动控制结果
        /// </summary>
        /// <returns></returns>
        protected override NetworkCtrlResult GetMutexNetControlResult()
        {
            // The forms gathered here are the conflict set. On the last step they are passed with
            // the current form's metadata to the mutex service, whose result is returned
            // unchanged.
            List<FormMetadata> metaForms = new List<FormMetadata>();
            NetworkCtrlResult retResult = new NetworkCtrlResult();

            FormMetadata currentForm = (FormMetadata)MetaDataServiceHelper.Load(Context, this.BusinessFormId, true);

            // 存货核算的期初初始化和结束初始化只跟存货核算期初值计算互斥
            metaForms.Add((FormMetadata)MetaDataServiceHelper.Load(Context, FormIdConst.HS_INITCALCULATE, true));
            metaForms.Add((FormMetadata)MetaDataServiceHelper.Load(Context, FormIdConst.HS_EndOrAntiInit, true));
            metaForms.Add((FormMetadata)MetaDataServiceHelper.Load(Context, FormIdConst.HS_EndOrAntiInit, true));

            NetWorkRunTimeParam runTimeParam = new NetWorkRunTimeParam();
            // One localized operation name fills both OperationName and, as a string,
            // OperationDesc. The bill name is taken from this view's own form, so the
            // network-control record names this page.
            LocaleValue operationName = new LocaleValue(ResManager.LoadKDString("正在存货核算初始化/反初始化", "003043000026981", SubSystemType.FIN));
            LocaleValue billName = ((Element)this.View.BusinessInfo.GetForm()).Name;
            runTimeParam.BillName = billName;
            runTimeParam.OperationName = operationName;
            runTimeParam.OperationDesc = operationName.ToString();
            // The empty result created above is replaced by the service's result.
            retResult = NetControlServiceHelper.GetMutexFormNetCtlResult(Context, currentForm, metaForms, runTimeParam);

            return retResult;
        }
    }
}
