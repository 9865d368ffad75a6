/*
 * Saves one DynamicObject through the business data service and reports the outcome on the result
 * object inherited from BaseOperation. Any parameter that is not a DynamicObject, null included,
 * fails without contacting the service. The service proxy is created on first use and kept for
 * later saves on the same instance.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation
{
    /// <summary>
    /// 保存操作
    /// </summary>
    public class SaveOperation : BaseOperation
    {
        private BusinessDataServiceProxy _proxy;

        /// <summary>
        /// 执行保存操作
        /// </summary>
        /// <param name="businessInfo">业务元数据</param>
        /// <param name="param">参数必须为DynamicObject类型</param>
        /// <returns></returns>
        public override BizOperationResult DoOperation(BusinessInfo businessInfo, object param)
        {
            // The "as" cast yields null both for a null argument and for any other type, so one
            // check covers both cases.
            DynamicObject dynamicObject = param as DynamicObject;
            if (dynamicObject == null)
            {
                base.BizOperationResult.IsSuccess = false;
                base.BizOperationResult.Result = ResManager.LoadKDString("参数为空", "002417030020334", SubSystemType.KALI);
                return base.BizOperationResult;
            }
            // Created lazily and then reused for every later call on this instance.
            if (_proxy == null)
            {
                _proxy = new BusinessDataServiceProxy();
            }
            // If Save throws, the exception propagates and the lines below are not reached, so the
            // result keeps its earlier values.
            _proxy.Save(businessInfo, dynamicObject);
            // Success is set here so the shared result object does not keep an earlier failure.
            base.BizOperationResult.IsSuccess = true;
            // Clears the message a previous failed call may have left in Result.
            base.BizOperationResult.Result = null;
            return BizOperationResult;
        }
    }
}
