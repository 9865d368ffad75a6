/*
 * Reads the demand rows for the simulated MRP run from simulation bill entries. It overrides the
 * base demand policy's field lookups, log labels and pre-run check. It also widens the base
 * query's FROM clause with joins to the compute-data and material-data work tables, so only
 * entries linked to the current compute id, each with its material row, come back. The extra joins
 * are appended after whatever FROM text the base query already built.
 */
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand;

namespace IxbeNo.MFG.PLN.App.MrpModel.SimMrp.PolicyImpl.Demand
{
	/// <summary>
	/// 模拟计划的需求数据源
	/// </summary>
	[MrpProgressItem("P0012", "10")]
	public class SimDataPolicy : AbstractDemandDataPolicy
	{
			/// <summary>
			/// 获取需求的组织内码
			/// </summary>
			protected override Field DemandOrgField
			{
				get { return TargetFormMetadata.BusinessInfo.GetField("FDemandOrgId"); }
			}

			/// <summary>
			/// 日志模块名
			/// </summary>
			protected override string LogKeyString
			{
				get
				{
					return ResManager.LoadKDString("计划模拟", "0151515153518000019746", SubSystemType.MFG);
				}
			}

			/// <summary>
			/// 需求日志的详细类型
			/// </summary>
			protected override Enums.PLN_MrpModel.Enu_MrpLogDetailClass DetialClass
			{
				get
				{
					return Enums.PLN_MrpModel.Enu_MrpLogDetailClass.KdCalcIndSimInfo;
				}
			}

			protected override bool BeforeExecuteDataPolicy()
			{
				// 非模拟，不执行
				return !this.MrpGlobalDataContext.IsSimMrp;
			}

			/// <summary>
			/// 获取需求日期字段
			/// </summary>
			protected override Field BizFinishDateField
			{
				get
				{
					// Without loaded target metadata the date field is reported as null instead of
					// failing on BusinessInfo.
					if (this.TargetFormMetadata != null)
					{
						return this.TargetFormMetadata.BusinessInfo.GetField("FDemandDate");
					}
					return null;
				}
			}

			/// <summary>
			/// 准备查询对象
			/// </summary>
			/// <param name="queryObj"></param>
			/// <param name="queryInfo"></param>
			protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
			{
				// The joins give one row per bill entry, and DISTINCT could merge separate entries
				// whose selected columns happen to match, dropping demand rows.
				queryObj.IsDistincted = false;// 不能去重

				// 设置查询的左右
				StringBuilder sbSqlFrom = new StringBuilder();

				EntityTable entry = queryInfo.GetEntityTable("FSimuMrpBillEntry");
				// Links each compute-data row to its bill header and entry through
				// FRelationInterId and FRelationEntryId. It keeps only rows for the simulation
				// bill form and the current ComputeId, both inserted as quoted literals.
				sbSqlFrom.AppendFormat(" inner join {0} on {0}.FRelationInterId={1}.fid ", MrpGlobalDataContext.T_MRP_COMPUTEDATA,entry.TableNameAs)
						 .AppendFormat(" and {0}.FRelationEntryId={1}.fentryid ", MrpGlobalDataContext.T_MRP_COMPUTEDATA,entry.TableNameAs)
						 .AppendFormat(" and {0}.FRelationFormId='{1}' ", MrpGlobalDataContext.T_MRP_COMPUTEDATA,"PLN_SIMUMRPBILL")
						 .AppendFormat(" and {0}.FId='{1}' \r\n", MrpGlobalDataContext.T_MRP_COMPUTEDATA,MrpGlobalDataContext.ComputeId);
				
				// 测试发现，如果不加物料，会导致生成的SCT350有重复（SCT350中的关系字段没有INNERJOIN之后，将组合数量和层数都放到物料关系字段中，
				sbSqlFrom.AppendFormat(" inner join {0} mtrl on mtrl.fcomputeid={1}.fcomputeid and mtrl.fmaterialid={1}.frelationmaterialid \r\n", MrpGlobalDataContext.T_MRP_MATERIALDATA,MrpGlobalDataContext.T_MRP_COMPUTEDATA);
				// 这样才能保证单到物料是一对一的关系

				queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sbSqlFrom.ToString();
			}
	}
}
