using Kingdee.BOS.Core.DynamicForm.Business.Args;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.Business
{
	/// <summary>
	/// Description: 重计算插件接口
	/// </summary>	
	public interface ICreditRecalServicePlugIn
	{
		/// <summary>
		/// 可信用管控单据初始化
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="args"></param>
		void Initial(string formId, CreditReCalArgs args);

		/// <summary>
		/// 是否支持关闭功能
		/// </summary>
		/// <returns></returns>
		bool IsSupportClose();

		/// <summary>
		/// 重计算插值SQL
		/// </summary>
		/// <param name="sqlArray"></param>
		/// <returns></returns>
		void GetReCalSql(ref List<string> sqlArray);

		/// <summary>
		/// 清除追踪对象内容
		/// </summary>
		void DeleteTrack(ref List<string> sqlArray);

		/// <summary>
		/// 重计算累积值的相关SQL
		/// </summary>
		/// <param name="sqlArray"></param>
		/// <returns></returns>
		void GetReCalCloseSql(ref List<string> sqlArray);

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="sqlArray"></param>
        void DeleteTempTable(ref List<string> sqlArray);

        /// <summary>
        /// 清除单据对应的控制数据
        /// </summary>
        /// <param name="sqlArray"></param>
        /// <returns></returns>
        void GetClearSql(ref List<string> sqlArray);
	}
}
