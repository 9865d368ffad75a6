/*
 * Builds the fixed list of MRP data-analysis policies when it is constructed. Each entry gives an
 * ordering number, the policy class as a full type name plus an assembly name, and a description
 * loaded by resource ID. The four entries are numbered 10 to 40 in steps of 10: log info, used
 * space, residual data, then the clean-up scheme.
 */
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis
{
	/// <summary>
	/// MRP计算数据分析策略注册
	/// </summary>
	public class AnalysisPolicyRegister
	{
		/// <summary>
		/// 数据分析策略
		/// </summary>
		public List<AnalysisPolicyRegister.AnalysisPolicy> AnalysisPolicys { get; set; }

		/// <summary>
		/// 构造函数
		/// </summary>
		public AnalysisPolicyRegister()
		{
			// Every new register therefore starts with a freshly populated list; the list property
			// is settable, so a caller can replace it afterwards.
			this.Initialize();
		}

		/// <summary>
		/// 初始化
		/// </summary>
		private void Initialize()
		{
			this.AnalysisPolicys = new List<AnalysisPolicyRegister.AnalysisPolicy>();
			// The policy type is named only as a string, so moving or renaming a policy class
			// means updating ImplClassFullName and AssemblyName here; the compiler will not catch
			// a mismatch.
			AnalysisPolicyRegister.AnalysisPolicy item = new AnalysisPolicyRegister.AnalysisPolicy
			{
				Seq = 10,
				ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy.MrpLogInfoAnalysisPolicy",
				AssemblyName = "IxbeNo.MFG.PLN.App.Core",
				Description = ResManager.LoadKDString("MRP日志信息分析", "015094000021697", SubSystemType.MFG, new object[0])
			};
			this.AnalysisPolicys.Add(item);
			AnalysisPolicyRegister.AnalysisPolicy usedSpacePolicy = new AnalysisPolicyRegister.AnalysisPolicy
			{
				Seq = 20,
				ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy.UsedSpaceAnalysisPolicy",
				AssemblyName = "IxbeNo.MFG.PLN.App.Core",
				Description = ResManager.LoadKDString("MRP数据使用空间分析", "015094000021698", SubSystemType.MFG, new object[0])
			};
			this.AnalysisPolicys.Add(usedSpacePolicy);
			AnalysisPolicyRegister.AnalysisPolicy outCtrlDataPolicy = new AnalysisPolicyRegister.AnalysisPolicy
			{
				Seq = 30,
				ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy.OutCtrlDataAnalysisPolicy",
				AssemblyName = "IxbeNo.MFG.PLN.App.Core",
				Description = ResManager.LoadKDString("MRP残存数据分析", "015094000021699", SubSystemType.MFG, new object[0])
			};
			this.AnalysisPolicys.Add(outCtrlDataPolicy);
			// Seq 40 is the largest number here; the clean-up policy reads the AllCalCount and
			// CalDayCount values that the Seq 10 policy writes.
			AnalysisPolicyRegister.AnalysisPolicy clearSchemePolicy = new AnalysisPolicyRegister.AnalysisPolicy
			{
				Seq = 40,
				ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy.ClearSchemeAnalysisPolicy",
				AssemblyName = "IxbeNo.MFG.PLN.App.Core",
				Description = ResManager.LoadKDString("MRP日志清理方案分析", "015094000021700", SubSystemType.MFG, new object[0])
			};
			this.AnalysisPolicys.Add(clearSchemePolicy);
		}

		/// <summary>
		/// 分析策略
		/// </summary>
		public class AnalysisPolicy
		{
			/// <summary>
			/// 序号
			/// </summary>
			public int Seq { get; set; }

			/// <summary>
			/// 实现策略类全名
			/// </summary>
			public string ImplClassFullName { get; set; }

			/// <summary>
			/// 策略类所在程序集名
			/// </summary>
			public string AssemblyName { get; set; }

			/// <summary>
			/// 描述
			/// </summary>
			public string Description { get; set; }

			/// <summary>
			/// 构造函数
			/// </summary>
			public AnalysisPolicy()
			{
			}

			/// <summary>
			/// 描述
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				// Returns the localized description, so converting an entry to a string yields its
				// readable name.
				return this.Description;
			}
		}
	}
}
