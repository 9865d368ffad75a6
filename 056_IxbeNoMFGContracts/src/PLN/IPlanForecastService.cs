using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 预测服务接口
	/// </summary>
	public interface IPlanForecastService
	{
		/// <summary>
		/// 根据需求组织和物料取得需求组织下的特征值
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="MaterialId">物料ID</param>
		/// <returns>特征值动态</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObject GetMaterialPlanStratgy(Context ctx, long MaterialId);

		/// <summary>
		/// 根据需求组织和物料列表 取得需求组织下的变动量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="MaterialIds">物料Ids</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		Dictionary<long, DynamicObject> GetMaterialPlanStratgy(Context ctx, List<long> MaterialIds);

		/// <summary>
		///  插入平均行时确认是否有劳冲消耗，平均值超预测总量
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="averaRows">插入的平均值</param>
		/// <param name="forecastOrgId">预测组织</param>
		/// <param name="currentDate"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		OperateResultCollection AveraValidation(Context ctx, List<DynamicObject> averaRows, long forecastOrgId, DateTime currentDate);

		/// <summary>
		/// 插入平均计算，根据插入的平均值列 计算 预测量列
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="foreCastOrgId"></param>
		/// <param name="averaRows">平均值列</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		Dictionary<DynamicObject, List<DynamicObject>> ForecastAvera(Context ctx, long foreCastOrgId, List<DynamicObject> averaRows);

		/// <summary>
		/// 预测单关闭行已超过预测到期日的行
		/// 注意：不再进行加载数据的操作
		/// </summary>
		/// <param name="ctx"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void CloseDelayFo(Context ctx);

		/// <summary>
		/// 通过物料客户编码的Id，反写客户的Id
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="number">编码</param>
		/// <param name="custId">客户ID</param>
		/// <param name="useOrgId">使用组织ID</param>
		/// <returns>物料CustID</returns>
		/// <remarks>客户物料编码</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetCustMaterialId(Context ctx, string number, long custId, long useOrgId);

		/// <summary>
		/// 通过物料客户编码的Id,反写物料的Id
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="custMaterialId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetCustMaterialCustId(Context ctx, string custMaterialId);

		/// <summary>
		/// 根据物料Id 获取物料客户编码Id
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="custMaterialId"></param>
		/// <param name="custId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetrightCustmtrlId(Context ctx, string custMaterialId, long custId);

		/// <summary>
		/// 取得对应客户的单据的客户物料
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lstMapId"></param>
		/// <param name="foreOrgNum"></param>
		/// <returns>custmtrllist </returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		Dictionary<string, Dictionary<string, string>> GetCustmtrlIdsByCustmtrlNOs(Context ctx, List<string> lstMapId, string foreOrgNum);

		/// <summary>
		/// 取得客户的物料编码和物料
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lstMapId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection GetCustomMaterialInfo(Context ctx, List<string> lstMapId);

		/// <summary>
		///预测单明细全部关闭且关闭的行数=明细行数时预测单已关闭字段设置为已关闭，否者设置为未关闭
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="forecastEntryIds">需要判断的预测单明细Id集合</param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void EntryClosedControl(Context ctx, List<long> forecastEntryIds);
	}
}
