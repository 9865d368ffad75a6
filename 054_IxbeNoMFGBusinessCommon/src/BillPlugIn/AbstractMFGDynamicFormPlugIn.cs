/*
 * Applies the plant-level reserve setting to a bill form's reserve-linked fields after data
 * binding, and queues one background MRP acceleration call when the form initializes.
 * AfterBindData reads the MFG_PLNParam IsEnableReserve profile, loads the form's metadata, gets
 * the reserve link keys for the form id, and passes both to MFGFormBusinessUtil. OnInitialize
 * shares the static flag MFGToolsUtil.IsAcceleratedMfgData with every form, so the task is queued
 * only while that flag is still false.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Collections.Generic;
using System;
using Kingdee.BOS.KDThread;
using System.Linq;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    public class AbstractMFGDynamicFormPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 实体属性设置完成后触发
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            //更新储备字段状态
            object result = MFGServiceHelper.GetSystemProfile<int>(base.Context, 0, "MFG_PLNParam", "IsEnableReserve", 0);
            // The profile is read as an int with fallback 0, and Convert.ToBoolean maps 0 to false
            // and any other value to true.
            bool isEnableReserve = Convert.ToBoolean(result);
            string entityKey = this.View.BillBusinessInfo.GetForm().Id;
            MetaDataServiceHelper.Load(this.View.Context, entityKey, true);    //又M用上了GetReserveLinkKeys，所以还是要加载

            Dictionary<string, List<string>> link = MFGCommonUtil.GetReserveLinkKeys(entityKey);

            MFGFormBusinessUtil.UpdateReserveEnableByView(View, link, isEnableReserve);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            //调用一次，避免线程未加载情况，但此处调用，前端不会等待，因此后续可能还会有线程未启动
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                // The flag is set before queueing, so forms opened while the task is still running
                // skip queueing. The completion callback sets it again.
                MFGToolsUtil.IsAcceleratedMfgData = true;

                try
                {
                    MainWorker.QuequeTask(base.Context,
                        () =>
                        {
                            MrpComputeServiceHelper.AccelerateMrpCompute(base.Context);
                        },
                        (result) =>
                        {
                            MFGToolsUtil.IsAcceleratedMfgData = true;
                        });
                }
                catch (AggregateException ex)
                {
                    // Only an AggregateException from queueing is converted. Its first inner
                    // exception is formatted into a KDBusinessException keyed by a new sequential
                    // GUID.
                    throw new KDBusinessException(SequentialGuid.NewGuid().ToString(), MFGCommonUtil.FormatException(ex.InnerExceptions.FirstOrDefault()));
                }

            }
        }
    }
}
