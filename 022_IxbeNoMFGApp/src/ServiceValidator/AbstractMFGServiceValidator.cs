/*
 * Base validator for manufacturing operations. Validate stores the form, its name, the localized
 * operation name, the validate context, the entities and the context in properties, so a subclass
 * that overrides it must call the base first before using them. Helpers climb from an entry to its
 * bill header to read the bill id, build an error text prefixed with the bill number, and add one
 * system-level error per entity that names the failing fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 生产领域校验器基类
    /// </summary>
    public abstract class AbstractMfgServiceValidator : AbstractValidator
    {
        /// <summary>
        /// 单据名称
        /// </summary>
        protected string BillName { get; set; }

        /// <summary>
        /// 操作名称
        /// </summary>
        protected string OperationName { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 通过数据包获取单据主键值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public virtual T GetPkValue<T>(ExtendedDataEntity dataEntity, T defValue)
        {
            // Returns defValue when no header is found; otherwise it reads the header's Id with
            // defValue as the fallback.
            DynamicObject dynamicObject = GetBillDataObject(dataEntity);
            if (dynamicObject == null)
            {
                return defValue;
            }
            return dynamicObject.GetDynamicObjectItemValue<T>("Id", defValue);
        }

        /// <summary>
        /// 获取单据数据包
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public virtual DynamicObject GetBillDataObject(ExtendedDataEntity dataEntity)
        {
            // Walks up Parent links until an object has no parent and returns that top object,
            // which for an entry row is the bill header. A parent that is not a DynamicObject
            // casts to null, which ends the loop and returns null.
            DynamicObject dynamicObject = dataEntity.DataEntity;
            do
            {
                if (dynamicObject.Parent == null)
                {
                    break;
                }
                dynamicObject = (dynamicObject.Parent as DynamicObject);
            }
            while (dynamicObject != null);
            return dynamicObject;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        protected ValidateContext vContext { get; set; }

        /// <summary>
        /// 操作的数据对象
        /// </summary>
        protected ExtendedDataEntity[] curDataEntities { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Ctx { get; set; }

        /// <summary>
        /// 当前操作单据表单
        /// </summary>
        protected Form CurForm { get; set; }

        /// <summary>
        /// 校验逻辑
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            this.CurForm = validateContext.BusinessInfo.GetForm();
            this.BillName = CurForm.Name;
            FormOperation curForm = CurForm.GetOperation(validateContext.OperationNumber);
            if (curForm != null)
            {
                // The operation name is taken in the user's locale (LCID). If the operation is not
                // found, OperationName keeps whatever value it held before.
                this.OperationName = curForm.OperationName[ctx.UserLocale.LCID];//反操作名称
            }
            this.vContext = validateContext;
            this.curDataEntities = dataEntities;
            this.Ctx = ctx;//保存上下文进属性中，便于其他地方使用
        }

        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <param name="billData">业务对象dataObject</param>
        /// <param name="validateContext">验证上下文</param>
        /// <param name="errMessage">错误信息</param>
        public string GetMessage(DynamicObject billData, ValidateContext validateContext, string errMessage)
        {
            string strError = errMessage;
            string billNo = string.Empty;
            BusinessInfo businessInfo = validateContext.BusinessInfo;
            // The prefix is added only when this validator's EntityKey resolves to an entity on
            // the form and the bill number is not empty. A form without a bill number field leaves
            // billNo empty, so the plain message is returned.
            Entity entity = businessInfo.GetEntity(this.EntityKey);
            if (entity != null)
            {
                Field billNoField = businessInfo.GetBillNoField();
                if (billNoField != null)
                {
                    billNo = billNoField.DynamicProperty.GetValue<string>(billData);
                }
                string handleResult = "";
                if (billNo != "")
                {
                    // Example: a bill number field named "Bill No" with value "MO001" on form
                    // "Production Order" gives "Bill No为“MO001”的Production Order，" followed by
                    // errMessage.
                    handleResult = string.Format(ResManager.LoadKDString("{0}为“{1}”的{2}，"
                    , "015064000002254", SubSystemType.MFG), billNoField.Name, billNo, businessInfo.GetForm().Name) + strError;
                    return handleResult;
                }
            }
            return strError;
        }

        /// <summary>
        /// 添加错误信息
        /// </summary>
        /// <param name="validateContext"></param>
        /// <param name="dataInfo"></param>
        /// <param name="lstErrorKey"></param>
        public void AddErrorInfo(
    ValidateContext validateContext
    , IEnumerable<ExtendedDataEntity> dataInfo
    , List<string> lstErrorKey
    , Func<ExtendedDataEntity, string> getErrorMsg)
        {
            // Nothing is added when there are no entities or no error keys.
            if (dataInfo == null || dataInfo.Count() <= 0
                || lstErrorKey == null || lstErrorKey.Count() <= 0)
            {
                return;
            }
            // Keys are upper-cased so that form field keys match regardless of case. errFieldsMsg
            // joins the display names of the matched fields and is built once for all entities.
            var hashSetErrorKey = new HashSet<string>(lstErrorKey.Select(x => x.ToUpperInvariant()));
            string errFieldsMsg = string.Join(",", validateContext.BusinessInfo.GetFieldList().Where(w => hashSetErrorKey.Contains(w.Key.ToUpperInvariant())).Select(w => w.Name));
            string errMsg;
            foreach (ExtendedDataEntity data in dataInfo)
            {
                //根据传入的委托获取错误提示
                errMsg = getErrorMsg(data);
                // Each error carries the comma-joined error keys, the entity's id as text (0 if
                // missing), its data and row index, and the system error level. Its rule id is the
                // full name of this base class, because GetCurrentMethod resolves here and not in
                // the subclass.
                validateContext.AddError(data, new ValidationErrorInfo(string.Join(",", lstErrorKey), data.DataEntity.GetDynamicObjectItemValue<long>("id", 0).ToString(),
                    data.DataEntityIndex, data.RowIndex
                    , MethodBase.GetCurrentMethod().DeclaringType.FullName
                    , errMsg, errFieldsMsg,
                    ErrorLevel.SysError));
            }
        }
    }
}
