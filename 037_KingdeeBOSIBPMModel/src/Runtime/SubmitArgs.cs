using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
	/// <summary>
	/// 流程提交参数
	/// </summary>
	public class SubmitArgs
	{
		//业务模型数据
		public BusinessInfo BusinessInfo { get; set; }
		//单据主键
		public object[] KeyValues { get; set; }
		//流程启动操作
		public OperateOption OperateOption { get; set; }
		//流程启动版本控制 版本控制时提供version id，否则传空，则默认拿当前定义已发布的最新版本
		public string ProcVerId { get; set; }
	}
}
