/*
 * Runs a master production schedule computation for one compute bill and records the outcome on
 * that bill. It loads the compute model named by the bill's MPSComputeModel_Id, creates the
 * strategy type named by that model's Type string, then initialises and runs it. On success the
 * bill's Status is set to "3". A business exception or any other exception sets Status to "2",
 * adds a failure entry to the result and appends a final progress row at 100. Once the try block
 * is entered, the bill is saved in every case.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute
{
    public class MPSComputeService : IMPSComputeService
    {
        public IOperationResult RunCompute(Context context, MPSComputeOption option)
        {
            var modelId = option.ComputeBillObject.GetDynamicValue<long>("MPSComputeModel_Id", 0);
            var modelFormMeta = AppServiceContext.MetadataService.Load(context, "PLN_MPSComputeModel", true) as FormMetadata;
            var model = AppServiceContext.ViewService.LoadSingle(context, modelId, modelFormMeta.BusinessInfo.GetDynamicObjectType());
            var type = model.GetDynamicValue<string>("Type", null);
            IOperationResult result = new OperationResult();
            //获取运算策略
            var strategy = this.GetStrategyType(type);
            // Init runs outside the try, so an exception from model loading or type creation
            // reaches the caller with no status change, progress row or save.
            strategy.Init(context);
            try
            {
                // The strategy's result replaces the default one, so the success flag comes from
                // the strategy.
                result = strategy.Run(context, option);
                option.ComputeBillObject.SetDynamicObjectItemValue("Status", "3");
            }
            catch (KDBusinessException busException)
            {
                var errorID = Guid.NewGuid().ToString();
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult()
                {
                    Message = string.Format(ResManager.LoadKDString("运算出现业务错误，详细信息{0}.请根据提示信息排查问题后重新发起运算。", "0151515153517030050492", SubSystemType.PLN, new object[0]), busException.Message),
                    Name = "主计划运算",
                    Number = "主计划运算"
                });
                option.ComputeBillObject.SetDynamicObjectItemValue("Status", "2");
                var progressList = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("MrpProgressData", null);
                var progress = new DynamicObject(progressList.DynamicCollectionItemPropertyType);
                // A message longer than 510 characters is cut to its first 510 before it goes into
                // the progress row.
                var message = busException.Message.Length > 510 ? busException.Message.Substring(0, 510) : busException.Message;
                progress.SetDynamicObjectItemValue("Message", message);
                progress.SetDynamicObjectItemValue("Value", 100);
                progress.SetDynamicObjectItemValue("Type", "计算出现业务错误!");
                progressList.Add(progress);
            }
            catch (Exception ex)
            {
                // At StackTraceLevel 0 the user message leaves out the stack and points to the log
                // by a generated error id; at any other level the stack trace goes into the
                // message.
                var stackTraceLevel = KDConfiguration.Current.StackTraceLevel;
                var errorID = Guid.NewGuid().ToString();
                // The full exception is logged under the same error id that is quoted to the user.
                LoggerWithContext.Error(context, "PLN_MPSCompute " + errorID, ex.Message, ex);
                result.IsSuccess = false;
                string errorMsg;
                if (stackTraceLevel == 0)
                {
                    errorMsg = $"运算出现错误,错误信息：{ex.Message}，请根据错误代码{errorID}查询系统日志以排查问题。";
                    result.OperateResult.Add(new OperateResult()
                    {
                        Message = errorMsg,
                        Name = "主计划运算",
                        Number = "主计划运算"
                    });
                }
                else
                {
                    errorMsg = $"运算出现错误,错误信息：{ex.Message}\r\n错误堆栈:{ex.StackTrace}\r\n";
                    result.OperateResult.Add(new OperateResult()
                    {
                        Message = errorMsg,
                        Name = "主计划运算",
                        Number = "主计划运算"
                    });
                }
                option.ComputeBillObject.SetDynamicObjectItemValue("Status", "2");
                var progressList = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("MrpProgressData", null);
                var progress = new DynamicObject(progressList.DynamicCollectionItemPropertyType);
                var message = errorMsg.Length > 510 ? errorMsg.Substring(0, 510) : errorMsg;
                progress.SetDynamicObjectItemValue("Message", message);
                progress.SetDynamicObjectItemValue("Value", 100);
                progress.SetDynamicObjectItemValue("Type", "计算出现程序异常");
                progressList.Add(progress);
            }
            finally
            {
                // Runs on success and on both failure paths, so the status and progress rows
                // written above are persisted.
                SaveComputeObject(context, option);
            }
            return result;
        }
        private static void SaveComputeObject(Context context, MPSComputeOption option)
        {
            // Primary keys are assigned to the bill and its rows, including newly added progress
            // rows, before the save.
            AppServiceContext.DBService.AutoSetPrimaryKey(context, new[] { option.ComputeBillObject }, option.ComputeBillObject.DynamicObjectType);
            AppServiceContext.SaveService.Save(context, new[] { option.ComputeBillObject });
        }
        /// <summary>
        /// 根据类型初始化运算策略
        /// </summary>
        private AbstractMPSComputeStrategy GetStrategyType(string type)
        {
            var t = TypesContainer.GetOrRegister(type);
            if (t != null)
            {
                var u = Activator.CreateInstance(t);
                // When the created object does not derive from AbstractMPSComputeStrategy, the as
                // cast returns null instead of throwing.
                return u as AbstractMPSComputeStrategy;
            }
            throw new KDException("MPSCompute", $"运算策略注册失败,程序路径:{type}");
        }
    }
}
