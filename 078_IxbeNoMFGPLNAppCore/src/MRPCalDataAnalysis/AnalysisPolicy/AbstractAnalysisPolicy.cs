using Kingdee.BOS;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy
{
	/// <summary>
	/// MRP计算数据分析策略 抽象类
	/// </summary>
	public abstract class AbstractAnalysisPolicy : IMrpCalDataAnalysisPolicy
	{
		/// <summary>
		/// 扩展服务提供者
		/// </summary>
		protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

		/// <summary>
		/// 上下文
		/// </summary>
		protected Context Context { get; private set; }

		/// <summary>
		/// MRP计算数据分析上下文
		/// </summary>
		protected AnalysisDataContext AnalysisDataContext { get; set; }

		/// <summary>
		/// 数据分析策略
		/// </summary>
		protected AnalysisPolicyRegister Register { get; private set; }

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="extendServiceProvider">扩展服务提供者</param>
		public void Initialize(IExtendServiceProvider extendServiceProvider)
		{
			// The provider must supply Context, AnalysisDataContext and AnalysisPolicyRegister
			// before Analysis runs. The other members depend on them.
			this.ExtendServiceProvider = extendServiceProvider;
			this.Context = this.ExtendServiceProvider.GetService<Context>();
			this.AnalysisDataContext = this.ExtendServiceProvider.GetService<AnalysisDataContext>();
			this.Register = this.ExtendServiceProvider.GetService<AnalysisPolicyRegister>();
		}

		/// <summary>
		/// 读取是否中断</br>
		/// 判断该方法判断是否继续执行
		/// </summary>
		/// <returns></returns>
		public virtual bool IsBreak()
		{
			// A policy can set BreakAnalysis so that later policies may stop.
			// MrpLogInfoAnalysisPolicy sets it when no log exists.
			return this.AnalysisDataContext.BreakAnalysis;
		}

		/// <summary>
		/// 读取小数精度
		/// </summary>
		/// <returns></returns>
		public virtual int Precision()
		{
			return this.AnalysisDataContext.Precision;
		}

		/// <summary>
		/// 分析方法
		/// </summary>
		public virtual void Analysis()
		{
		}

		/// <summary>
		/// 分析后
		/// </summary>
		public virtual void AfterAnalysis()
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		protected AbstractAnalysisPolicy()
		{
		}
	}
}
