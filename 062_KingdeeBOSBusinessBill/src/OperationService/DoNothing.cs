/*
 * Runs an operation that carries a request model and free parameters. Execute reads the Parameters
 * value and the Model object from the request and starts a new data object. It copies the model
 * onto that object through MapComplexProperty and stores the parameters as an option variable. It
 * then calls BusinessDataServiceHelper.DoNothingWithDataEntity on that one object and keeps the
 * returned result as the operation result.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class DoNothing : MapPropertyService
    {
        /// <summary>
        /// Returning false makes MapSimpleProperty write a primary key from the request into the
        /// data object's Id rather than skip it.
        /// </summary>
        protected override bool IgnorePKValue
        {
            get { return false; }
        }

        /// <summary>
        /// 公共执行方法
        /// </summary>
        public override void Execute()
        {
            #region 获取请求信息
            DTOProperty pmtProp = base.ServiceContext.ServiceModel.RequestDTOType[OperationServicePara.Parameters];
            object paraRoot = pmtProp.GetValue(base.ServiceContext.RequestDTO);
            DTOComplexProperty _prop = base.ServiceContext.ServiceModel.RequestDTOType[OperationServicePara.Model] as DTOComplexProperty;
            object _requestRoot = _prop.GetValue(base.ServiceContext.RequestDTO);
            #endregion
            #region 准备操作数据模型
            //业务对象上下文初始化，增加这两行代码是避免之前BillBusinessInfo=null引起的报错,
            base.Model.BeginIniti();
            // The empty data object must exist before mapping, since the model is copied into
            // base.Model.DataObject.
            base.Model.CreateNewData();
            base.Model.EndIniti();
            if (_prop != null)
            {
                base.MapComplexProperty(_prop.Type, _requestRoot, base.Model.DataObject, 0);
            }
            //最后按真实字段进行填充后的业务模型数据
            #endregion

            #region 将参数值传给服务插件
            //把传入参数放入环境
            base.Option.SetVariableValue(OperationServicePara.Parameters, paraRoot);
            #endregion
            #region 服务底层执行
            //执行服务插件
            base.ServiceContext.OperationResult = BusinessDataServiceHelper.DoNothingWithDataEntity(
                base.Model.Context, base.Model.BillBusinessInfo, new DynamicObject[] { base.Model.DataObject }, base.ServiceContext.FormOperation.Operation, base.Option);
            #endregion
        }
    }
}
