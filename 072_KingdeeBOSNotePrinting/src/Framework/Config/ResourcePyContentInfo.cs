namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 从资源文件中加载并执行Python配置内容
	/// </summary>
	internal abstract class ResourcePyContentInfo : ResourceCfgInfo
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="resName">资源文件名</param>
		public ResourcePyContentInfo(string resName) : base(resName)
		{
		}

		/// <summary>
		/// 加载资源配置内容
		/// </summary>
		/// <param name="config"></param>
		public override void Execute(RuntimeConfig config)
		{
			// The embedded script is run against the given runtime configuration.
			config.LoadPyContent(Content);
		}
	}
}
