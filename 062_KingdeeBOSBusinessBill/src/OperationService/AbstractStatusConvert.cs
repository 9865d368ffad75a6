/*
 * Base for web-service operations that change a bill's status. A subclass builds a parameter list
 * and calls ExecuteStatusConvert. That call resolves the bill numbers in the request to primary
 * keys through GetPKs. It then passes the keys, the parameters and the current form operation to
 * BusinessDataServiceHelper.SetBillStatus, whose result becomes the operation result.
 */
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 单据状态下的操作类
    /// 审核、弃审、提交、反提交、重新计算等
    /// </summary>
    public abstract class AbstractStatusConvert : OperationWebServiceBase
    {
        /// <summary>
        /// SelectedIDs
        /// </summary>
        protected object[] SelectedIDs { get; set; }

        /// <summary>
        /// Protected, so only subclasses can create an instance.
        /// </summary>
        protected AbstractStatusConvert()
        {
        }

        /// <summary>
        /// 执行业务过程转换操作
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        protected IOperationResult ExecuteStatusConvert(List<object> paras = null)
        {
            // The OperateOption passed on is always null.
            IOperationResult result = ExecuteBillOperation(paras, null);
            return result;
        }
        private List<KeyValuePair<object, object>> pkEntryIds = new List<KeyValuePair<object, object>>();


        /// <summary>
        /// 执行单据操作
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        private IOperationResult ExecuteBillOperation(List<object> paras, OperateOption option)
        {
            IOperationResult result = new OperationResult();
            // Keys are resolved afresh on each call, and SelectedIDs is overwritten as a side
            // effect.
            List<KeyValuePair<object, object>> pks = GetPKs();
            // The operation applied is taken from the service context's current form operation,
            // not from the subclass.
            result = BusinessDataServiceHelper.SetBillStatus(Model.Context, Model.BusinessInfo, pks, paras, ServiceContext.FormOperation.Operation, option);
            return result;
        }

        /// <summary>
        /// 获取主键
        /// </summary>
        /// <returns></returns>
        protected virtual List<KeyValuePair<object, object>> GetPKs()
        {
            // Numbers and CreateOrgId are read from the request DTO, so the request type must
            // register both properties.
            DTOProperty dtoProperty = ServiceContext.ServiceModel.RequestDTOType["Numbers"];
            IEnumerable numbers = (IEnumerable)dtoProperty.GetValue(ServiceContext.RequestDTO);
            DTOProperty dtoProperty1 = ServiceContext.ServiceModel.RequestDTOType["CreateOrgId"];
            // A CreateOrgId that cannot be turned into an int becomes 0.
            int createOrdId = ObjectUtils.Object2Int(dtoProperty1.GetValue(ServiceContext.RequestDTO), 0);
            // Bill numbers become primary keys, limited by the creating organization id.
            SelectedIDs = OperationUtil.GetPkByNumbers(this.Model.Context, this.BillBusinessInfo, numbers, createOrdId);
            List<KeyValuePair<object, object>> pks = new List<KeyValuePair<object, object>>();
            for (int i = 0; i < SelectedIDs.Length; i++)
            {
                // Each key is paired with an empty string as its second value.
                pks.Add(new KeyValuePair<object, object>(SelectedIDs[i], ""));
            }
            return pks;
        }
    }
}
