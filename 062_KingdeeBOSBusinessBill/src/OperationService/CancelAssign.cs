/*
 * Cancel-assign operation that resolves the requested bill numbers to primary keys and then runs
 * the status change. Like Audit, it passes the literal "1" and either the request's Idea value or
 * an empty string. ExecuteStatusConvert resolves the keys again through GetPKs, so SelectedIDs
 * ends up with the same lookup result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
namespace Kingdee.BOS.Business.Bill.OperationService
{
    /// <summary>
    /// 取消分配操作
    /// </summary>
    public class CancelAssign : AbstractStatusConvert
    {
        public override void Execute()
        {
            // Numbers and CreateOrgId are read as in GetPKs; a CreateOrgId that cannot be
            // converted falls back to 0.
            DTOProperty dtoProperty = this.ServiceContext.ServiceModel.RequestDTOType["Numbers"];
            IEnumerable numbers = (IEnumerable)dtoProperty.GetValue(this.ServiceContext.RequestDTO);
            DTOProperty dtoProperty1 = ServiceContext.ServiceModel.RequestDTOType["CreateOrgId"];
            int createOrdId = BOS.Util.ObjectUtils.Object2Int(dtoProperty1.GetValue(ServiceContext.RequestDTO), 0);
            SelectedIDs = OperationUtil.GetPkByNumbers(this.Model.Context, this.BillBusinessInfo, numbers, createOrdId);
            StatusConvertItem status = ServiceContext.FormOperation.Parmeter as StatusConvertItem;
            List<Object> paras = new List<object>();
            paras.Add("1");
            // The Idea value is read only when the status-convert item defines an IdeaKey.
            if (!string.IsNullOrEmpty(status.IdeaKey))
            {
                dtoProperty = this.ServiceContext.ServiceModel.RequestDTOType["Idea"];
                paras.Add(dtoProperty.GetValue(ServiceContext.RequestDTO));
            }
            else
            {
                paras.Add("");
            }
            // The parameters go through the same SetBillStatus path as Audit, with the current
            // form operation.
            this.ServiceContext.OperationResult = this.ExecuteStatusConvert(paras);
   
        }
    }
}
