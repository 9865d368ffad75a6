using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
	/// 动态模型数据对象
	/// </summary>
	public interface IDBModelService
	{
        /// <summary>
        /// Call this first with the model the SQL methods will act on.
        /// </summary>
        void Initialize(IDynamicFormModel model);
        
        /// <summary>
        /// Runs raw SQL; Execute returns the number of affected rows.
        /// </summary>
        DataSet ExecuteDataSet(string strSQL);

		int Execute(string strSQL);

        /// <summary>
        /// The parameter list keeps values out of the SQL text.
        /// </summary>
        int Execute(string strSQL, List<SqlParam> paramList);

        /// <summary>
        /// 为保证性能操作此方法的，附加FILTER改为私有
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="selector"></param>
        /// <param name="oFilter"></param>
        /// <returns></returns>
        DynamicObject[] Load(string formId, List<SelectorItemInfo> selector, OQLFilter oFilter);

        /// <summary>
        /// 获取指定流水号，用于cache，因为此方法返回的数据可能不是连续的，
        /// 此为底层缓存提供了连续的方法
        /// </summary>
        /// <param name="key"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        int[] GetSequenceInt32(string key, int count);
	}
}
