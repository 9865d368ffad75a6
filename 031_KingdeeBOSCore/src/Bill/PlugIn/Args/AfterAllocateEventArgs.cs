namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
	/// <summary>
	/// 分配命令接口
	/// </summary>
	public class AfterAllocateEventArgs : OperationEventArgs
	{
		/// <summary>
		/// 获取 分配时产生的临时表数据库表名称;格式为【##TABLENAME】
		/// </summary>
		public string TempTableName { get;private set; }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="temptablename">分配时产生的临时表数据库表名称</param>
		public AfterAllocateEventArgs(string temptablename)
		{
			// The name is given with its ## prefix. It can only be read here, unlike in
			// BeforeAllocate.
			this.TempTableName = temptablename;
		}
	}
}
