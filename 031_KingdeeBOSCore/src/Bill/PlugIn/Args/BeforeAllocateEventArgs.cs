namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
	/// <summary>
	/// 分配之前事件参数
	/// </summary>
	public class BeforeAllocateEventArgs : OperationEventArgs
	{
		/// <summary>
		/// 分配时产生的临时表数据库表名称
		/// </summary>
		public string TempTableName { get; set; }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="temptablename">分配时产生的临时表数据库表名称</param>
		public BeforeAllocateEventArgs(string temptablename)
		{
			// The setter is public, so a plug-in may change which temp table the allocation uses.
			this.TempTableName = temptablename;
		}
	}
}
