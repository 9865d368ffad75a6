namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
	/// <summary>
	/// 信息中心设置根据信息类型+处理方式确定是否接收+接收渠道
	/// </summary>
	public class InfoCenterSetting
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public InfoCenterSetting()
		{
		}
		/// <summary>
		/// 构造消息
		/// </summary>
		/// <param name="infoType">信息种类（待办、预警...)</param>
		/// <param name="isCanReceive">是否接受此类型消息</param>
		/// <param name="isCanReceiveForPC">是否接受此类消息的PC消息通知</param>
		/// <param name="isCanReceiveForApp">是否开接受此类消息的APP消息通知</param>
		public InfoCenterSetting(int infoType, bool isCanReceive, bool isCanReceiveForPC, bool isCanReceiveForApp)
		{
			// The values are stored as given. infoType is a plain int with no range check here.
			InfoType = infoType;
			IsCanReceive = isCanReceive;
			IsCanReceiveForPC = isCanReceiveForPC;
			IsCanReceiveForApp = isCanReceiveForApp;
		}

		/// <summary>
		/// 信息类型，待办、预警...
		/// </summary>
		public int InfoType { get; set; }

		/// <summary>
		/// 是否接收此类型消息
		/// </summary>
		public bool IsCanReceive { get; set; }
		/// <summary>
		/// 是否接收此类消息的PC消息通知
		/// </summary>
		public bool IsCanReceiveForPC { get; set; }
		/// <summary>
		/// 是否开接受此类消息的APP消息通知
		/// </summary>
		public bool IsCanReceiveForApp { get; set; }
	}
}
