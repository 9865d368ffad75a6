/*
 * Builds and runs SQL over a temporary table of cost report rows, in which FBillNoSeq tells row
 * kinds apart. Rows marked '111' are the source that gets summed, rows marked '11' and the default
 * subtotal row receive those sums, and new '1' rows hold subtotals by expense type.
 * IndirectMaterialCal only appends statements to the caller's list, with separate Oracle forms,
 * while TransferDataToRptTable executes its statements at once. It then copies the finished rows,
 * filtered and given a sort sequence, into the report table. Amount precision is read from the
 * filter's currency.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
	/// <summary>
	/// 成本计算单报表(联查报表-生产成本表)
	/// </summary>
    public partial class CostCalBillRpt : AbstractCBReportService
    {
		/// <summary>
		/// 间接材料费计算
		/// </summary>
		private void IndirectMaterialCal(List<SqlObject> sqlobjs,string strTempTable)
		{
			// One builder is reused for all three statements and cleared between them. Each
			// statement is added to sqlobjs with an empty parameter list, because every value is
			// written into the SQL text.
			StringBuilder sb = new StringBuilder();
			//插入直接材料小计，间接材料小计，加工费小计
			sb.AppendFormat(@"Insert /*+append*/ into {0} (FID,FProductDimeId,FExpType,FMATERIALFIELD_FNAME,FYearPeriodSeq,FCOSTCENTERID,FPRODUCTID", strTempTable);
			sb.AppendLine(",FQTYDIGITS,FAMOUNTDIGITS,FBeginAmount,FBillNoSeq,FCurrInputAmount,FAdjCurrInputAmount,FSumCurrInputAmount");
			sb.AppendLine(",FSumInputAmount,FEndAmount,FProductUseCost,FCompleteAmount,FSumQualifiedInAmount,FSumDysInAmount,FSumWasteInAmount,FSumProductUseCost,FSumCompleteAmount)");
			// The label column gets a localized subtotal caption chosen by expense type: '0' is
			// direct material, '1' is indirect material, and anything else is processing cost.
			sb.AppendFormat(@" select FID,FProductDimeId,FExpType,case when FExpType='0' then N'{0}:' when FExpType='1' then N'{1}：' else N'{2}:' end",
															ResManager.LoadKDString("直接材料费小计", "003215000009725", SubSystemType.FINCOST), //直接材料
															ResManager.LoadKDString("间接材料费小计", "003215000009726", SubSystemType.FINCOST), //间接材料
															ResManager.LoadKDString("加工费小计", "003215000009727", SubSystemType.FINCOST));//加工费
			// The new rows get FBillNoSeq '1'. Precision takes the smallest digits in each group,
			// and every amount is summed.
			sb.AppendLine(" ,FYearPeriodSeq,FCOSTCENTERID,FPRODUCTID,min(FQTYDIGITS),min(FAMOUNTDIGITS),sum(FBeginAmount),'1'");
			sb.AppendLine(",sum(FCurrInputAmount),sum(FAdjCurrInputAmount),sum(FSumCurrInputAmount)");
			sb.AppendLine(",sum(FSumInputAmount),sum(FEndAmount),sum(FProductUseCost),sum(FCompleteAmount)");
			sb.AppendLine(",sum(FSumQualifiedInAmount),sum(FSumDysInAmount),sum(FSumWasteInAmount),sum(FSumProductUseCost),sum(FSumCompleteAmount)");
			sb.AppendFormat(" from {0}  \n", strTempTable);
			// Only '111' rows feed the subtotals, one per FID, product dimension, cost center,
			// product, period and expense type.
			sb.AppendLine(" where FBillNoSeq='111' ");
			sb.AppendLine("group by FID,FProductDimeId,FCOSTCENTERID,FPRODUCTID,FYearPeriodSeq,FExpType,FCOSTCENTERID,FPRODUCTID");
			sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

			sb.Clear();

			// Non-Oracle databases get an UPDATE with a row-value subquery; Oracle gets a MERGE
			// with the same effect.
			if (base.Context.DatabaseType != DatabaseType.Oracle)
			{
				sb.AppendFormat("update {0} as t1" + " set (FBeginAmount,FCurrInputAmount,FAdjCurrInputAmount,FSumCurrInputAmount,FSumInputAmount", strTempTable);
				sb.AppendLine(",FEndAmount,FProductUseCost,FCompleteAmount,FSumQualifiedInAmount,FSumDysInAmount,FSumWasteInAmount,FSumProductUseCost,FSumCompleteAmount)=(");
				sb.AppendLine("select t3.FBeginAmount,t3.FCurrInputAmount,t3.FAdjCurrInputAmount,t3.FSumCurrInputAmount,t3.FSumInputAmount");
				sb.AppendLine(",t3.FEndAmount,t3.FProductUseCost,t3.FCompleteAmount,t3.FSumQualifiedInAmount,t3.FSumDysInAmount,t3.FSumWasteInAmount,t3.FSumProductUseCost,t3.FSumCompleteAmount");
				sb.AppendLine("from (select t2.FID,t2.FExpType,t2.FMaterialId,sum(t2.FBeginAmount) as FBeginAmount,sum(t2.FCurrInputAmount) as FCurrInputAmount");
				sb.AppendLine(",sum(t2.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(t2.FSumCurrInputAmount) as FSumCurrInputAmount");
				sb.AppendLine(",sum(t2.FSumInputAmount) as FSumInputAmount,sum(t2.FEndAmount) as FEndAmount,sum(t2.FSumDysInAmount) as FSumDysInAmount");
				sb.AppendLine(",sum(t2.FProductUseCost) as FProductUseCost,sum(t2.FCompleteAmount) as FCompleteAmount,sum(t2.FSumQualifiedInAmount) as FSumQualifiedInAmount");
				sb.AppendLine(",sum(t2.FSumWasteInAmount) as FSumWasteInAmount,sum(t2.FSumProductUseCost) as FSumProductUseCost,sum(t2.FSumCompleteAmount) as FSumCompleteAmount");
				sb.AppendFormat(@" from {0} t2 ", strTempTable);
				sb.AppendLine("where t2.FBillNoSeq = '111'");
				sb.AppendLine("group by t2.FID,t2.FExpType,t2.FMaterialId ) t3");
				// The subquery pairs each '11' row with the '111' sums for the same FID, expense
				// type and material.
				sb.AppendLine(" where t1.FID=t3.FID  and t1.FExpType=t3.FExpType and t1.FMaterialId=t3.FMaterialId");
				sb.AppendLine("and t1.FBillNoSeq = '11' )");
				// The EXISTS test limits the update to '11' rows that have a matching '111' group.
				// Without it, the other rows would be set to NULL by the empty subquery.
				sb.AppendFormat(" where t1.FBillNoSeq = '11' and exists (select 1 from {0} t4 where t4.FID = t1.FID and t4.FExpType = t1.FExpType and t4.FMaterialId = t1.FMaterialId and t4.FBillNoSeq = '111')", strTempTable);
			}
			else
			{
				// Appends the Oracle MERGE into the same builder, which is then added to sqlobjs
				// like the other branch.
				UpdateIndirectMaterialAmountOracle(sb, strTempTable);
			}
			
			sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

			//更新小计行，默认的小计行才更新金额
			sb.Clear();

			if (base.Context.DatabaseType != DatabaseType.Oracle)
			{
				// The default subtotal row of each FID receives the totals over all of its '111'
				// rows, across every expense type and material.
				sb.AppendFormat("update {0} as t1" + " set (FBeginAmount,FCurrInputAmount,FAdjCurrInputAmount,FSumCurrInputAmount,FSumInputAmount", strTempTable);
				sb.AppendLine(",FEndAmount,FProductUseCost,FSumProductUseCost,FCompleteAmount,FSumQualifiedInAmount,FSumDysInAmount,FSumWasteInAmount,FSumCompleteAmount)=(");

				sb.AppendLine("select t3.FBeginAmount,t3.FCurrInputAmount,t3.FAdjCurrInputAmount,t3.FSumCurrInputAmount,t3.FSumInputAmount");
				sb.AppendLine(",t3.FEndAmount,t3.FProductUseCost,t3.FSumProductUseCost,t3.FCompleteAmount,t3.FSumQualifiedInAmount,t3.FSumDysInAmount,t3.FSumWasteInAmount,t3.FSumCompleteAmount");
				sb.AppendLine("from (select t2.FID,sum(t2.FBeginAmount) as FBeginAmount,sum(t2.FCurrInputAmount) as FCurrInputAmount");
				sb.AppendLine(",sum(t2.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(t2.FSumCurrInputAmount) as FSumCurrInputAmount");
				sb.AppendLine(",sum(t2.FSumInputAmount) as FSumInputAmount,sum(t2.FEndAmount) as FEndAmount,sum(t2.FSumDysInAmount) as FSumDysInAmount");
				sb.AppendLine(",sum(t2.FProductUseCost) as FProductUseCost,sum(t2.FSumProductUseCost) as FSumProductUseCost,sum(t2.FCompleteAmount) as FCompleteAmount,sum(t2.FSumQualifiedInAmount) as FSumQualifiedInAmount");
				sb.AppendLine(",sum(t2.FSumWasteInAmount) as FSumWasteInAmount,sum(t2.FSumCompleteAmount) as FSumCompleteAmount");
				sb.AppendFormat(@" from {0} t2 ", strTempTable);
				sb.AppendLine("where t2.FBillNoSeq = '111' ");
				sb.AppendLine("group by t2.FID ) t3");
				sb.AppendFormat(" where t1.FID=t3.FID and t1.FBillNoSeq = '{0}')", this.GetDefaultFBillNoSeq());
				// The same EXISTS guard as in the update above, keyed only by FID.
				sb.AppendFormat(" where t1.FBillNoSeq = '{0}' and exists (select 1 from {1} t4 where t4.FID = t1.FID and t4.FBillNoSeq = '111')", this.GetDefaultFBillNoSeq(), strTempTable);
			}
			else
			{
				// The Oracle form of this update is appended by UpdateCostItemAmountForOracle2.
				UpdateCostItemAmountForOracle2(sb, strTempTable);
			}
			sqlobjs.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

		}
		/// <summary>
		/// Appends to the caller's builder an Oracle MERGE that writes the '111' sums, grouped by
		/// FID, expense type and material, onto the matching rows.
		/// </summary>
		private string UpdateIndirectMaterialAmountOracle(StringBuilder sb,string strTempTable)
		{
			sb.AppendFormat("/*dialect*/ merge into {0} t0 using ", strTempTable);
			sb.AppendLine(" ( ");
			sb.AppendLine(" select t1.FID,t1.FExpType,t1.FMaterialId,sum(t1.FBeginAmount) as FBeginAmount,sum(t1.FCurrInputAmount) as FCurrInputAmount, ");
			sb.AppendLine(" sum(t1.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(t1.FSumCurrInputAmount) as FSumCurrInputAmount, ");
			sb.AppendLine(" sum(t1.FSumInputAmount) as FSumInputAmount,sum(t1.FEndAmount) as FEndAmount,sum(t1.FSumDysInAmount) as FSumDysInAmount, ");
			sb.AppendLine(" sum(t1.FProductUseCost) as FProductUseCost,sum(t1.FSumProductUseCost) as FSumProductUseCost,sum(t1.FCompleteAmount) as FCompleteAmount, ");
			sb.AppendLine(" sum(t1.FSumQualifiedInAmount) as FSumQualifiedInAmount,sum(t1.FSumWasteInAmount) as FSumWasteInAmount,sum(t1.FSumCompleteAmount) as FSumCompleteAmount ");
			sb.AppendFormat(@" from {0} t1 ", strTempTable);
			sb.AppendLine(" where t1.FBillNoSeq = '111' ");
			sb.AppendLine(" group by t1.FID,t1.FExpType,t1.FMaterialId ");
			sb.AppendLine("  ) t2 ");
			sb.AppendLine(" on (t0.FID=t2.FID and t0.FExpType=t2.FExpType and t0.FMaterialId=t2.FMaterialId ) ");
			sb.AppendLine(" WHEN MATCHED THEN UPDATE SET t0.FBeginAmount=t2.FBeginAmount,t0.FCurrInputAmount=t2.FCurrInputAmount,t0.FAdjCurrInputAmount=t2.FAdjCurrInputAmount, ");
			sb.AppendLine(" t0.FSumCurrInputAmount=t2.FSumCurrInputAmount,t0.FSumInputAmount=t2.FSumInputAmount,t0.FEndAmount=t2.FEndAmount,t0.FProductUseCost=t2.FProductUseCost, ");
			sb.AppendLine(" t0.FSumProductUseCost=t2.FSumProductUseCost,t0.FCompleteAmount=t2.FCompleteAmount,t0.FSumQualifiedInAmount=t2.FSumQualifiedInAmount, ");
			sb.AppendLine(" t0.FSumDysInAmount=t2.FSumDysInAmount,t0.FSumWasteInAmount=t2.FSumWasteInAmount,t0.FSumCompleteAmount=t2.FSumCompleteAmount ");
			// The condition on WHEN MATCHED restricts the changes to '11' rows. A MERGE touches
			// only matched rows, so rows without a '111' group keep their amounts.
			sb.AppendLine(" where t0.FBillNoSeq = '11' ");

			return sb.ToString();
		}
		
		//得到金额精度
		private int GetAmountDigits()
		{
			// Reads FAMOUNTDIGITS of the filter's currency from BD_Currency and uses only the
			// first row. If no currency matches, the precision stays 0.
			QueryBuilderParemeter Parameter = new QueryBuilderParemeter
				()
			{
				FormId = "BD_Currency",
				SelectItems = SelectorItemInfo.CreateItems("FAMOUNTDIGITS as FAMOUNTDIGITS")
			};
			Parameter.FilterClauseWihtKey = string.Format("FCURRENCYID={0}", this.FilterCondition.CurrencyId);

			IQueryService ser = ServiceHelper.GetService<IQueryService>();
			DynamicObjectCollection Result = ser.GetDynamicObjectCollection(this.Context, Parameter, null);
			int AmountDigits = 0;
			if (Result.Count > 0)
			{
				AmountDigits = Convert.ToInt32(Result.FirstOrDefault().GetValue<int>("FAMOUNTDIGITS", 0));
			}
			return AmountDigits;
		}

		/// <summary>
		/// First fills the temporary table with extra columns, then copies the filtered rows into
		/// tableName. The MERGE below must run before the copy, because the sort list from
		/// GetOrderFielde uses FPROORDERTYPE and FBILLNOSEQLK.
		/// </summary>
		protected virtual void TransferDataToRptTable(string strTempTable,string tableName)
		{
			//更新生成批次内码 根据FCOSTOBJTYPE 生成对应的生成批次内码
			UpdateProductNameInfoByUseOrgId(strTempTable);

			//更新工单表头信息
			if (!NoBillInfoRptDsgSubPara)
			{
				// Bill header info is filled only when NoBillInfoRptDsgSubPara is false.
				UpdateCostSubBillInfo(strTempTable);
			}

			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.AppendFormat(" MERGE INTO {0} A USING", strTempTable);
			sb.AppendLine(" (");
			// FBILLNOSEQLK joins the product number text with the bill sequence left-padded to
			// five digits: FPRODUCTNO MO001 and FBILLSEQ 7 give MO001 followed by 00007, which is
			// MO00100007.
			sb.AppendFormat("   SELECT DISTINCT T0.FPRODUCTDIMEID,T1.FPROORDERTYPE,tochar(T1.FPRODUCTNO) || RIGHT('00000' || tochar(T1.FBILLSEQ),5) AS FBILLNOSEQLK FROM {0} T0", strTempTable);
			sb.AppendLine("   INNER JOIN T_CB_PROORDERDIME T1 ON T1.FPRODUCTDIMEID=T0.FPRODUCTDIMEID");
			sb.AppendLine(" )B ON(B.FPRODUCTDIMEID=A.FPRODUCTDIMEID)");
			sb.AppendLine(" WHEN MATCHED THEN UPDATE SET A.FBILLNOSEQLK=B.FBILLNOSEQLK,A.FPROORDERTYPE=B.FPROORDERTYPE ");
			// This statement runs immediately, unlike the statements IndirectMaterialCal collects.
			FINDBUtils.ExecuteWithTime(this.Context, sb.ToString(), null);
			sb.Clear();
			// The filter's accounting system, org and policy ids are written into every copied row
			// as constant columns.
			sb.AppendFormat("select FYearPeriodSeq,FProductDimeId,{0} as FAcctgSysId,{1} as FAcctgOrgId,{2} as FAcctPolicyId",this.FilterCondition.AcntSystemId,this.FilterCondition.AcntOrgId,this.FilterCondition.AcntPolicyId);			
			sb.AppendLine(",FOrderBillNo,FYearPeriod,FOrderBillSeq,FPRODUCTEDTYPE,FPRODUCTNO,FBILLSeq,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME");
			sb.AppendLine(",FSPECIFICATION,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FBOMNUMBERFIELD_FNUMBER,FBATCHFIELD_FNAME,isnull(FMTONO,N' ') FMTONO ");
			// The cost item number is kept only on '1' rows and blanked on all others; a null
			// FMTONO becomes a single space.
			sb.AppendLine(",FBASICUNITFIELD_FNAME,FPlanQty,FBillNoSeq, FBILLSTATUS, case FBillNoSeq when '1' then FCOSTITEMID_FNUMBER else ' ' end  as FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME");
			sb.AppendLine(",FMATERIALFIELD_FNUMBER,FMATERIALFIELD_FNAME,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME");
			sb.AppendLine(",FQTYDIGITS,FAMOUNTDIGITS,FBeginQty,FBeginAmount");
			sb.AppendLine(",FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount");
			sb.AppendLine(",FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseQty,FProductUseCost,FCompleteAmount,FALLOSTD_FNAME,FSumQualifiedInQty");
			sb.AppendFormat(",FSumQualifiedInAmount,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseQty,FSumProductUseCost,FSumCompleteAmount,{0} as FPRICEDIGITS", this.PriceDigits);
			// KSQL_SEQ is formatted with the order list from GetOrderFielde to add the sequence
			// column used for row order.
			sb.AppendFormat(" ,FAIDPROPERTYFIELD_FNAME,FBILLTYPENAME,FPRODUCTID,FCOSTCENTERID,{0} ", String.Format(KSQL_SEQ, GetOrderFielde()));//加入排序字段
			sb.AppendFormat(" into {0}", tableName);
			sb.AppendFormat(" from {0}", strTempTable);
			var mots = CostCenterFilterLast();
			// Rows are chosen by FID: if any row of an FID passes the filter string and the cost
			// center range, every row of that FID is copied.
			if (!StringUtils.IsEmpty(FilterString))
			{
				sb.AppendFormat(" where fid in ( select fid from {0} where {1} {2})", strTempTable, FilterString, mots);
			}
			else
			{
				// With no filter string, 1=1 keeps the clause valid so the ' and ...' range
				// fragments can still follow.
				sb.AppendFormat(" where fid in ( select fid from {0} where 1=1  {1})", strTempTable, mots);
			}
			FINDBUtils.ExecuteWithTime(this.Context, sb.ToString(), null);
		}
		#region 范围字段
		/// <summary>
		/// Builds ' and ...' conditions for the filter's cost center range, compared as text. A
		/// bound that is blank or contains a single quote adds nothing. Start CC01 and end CC09
		/// give conditions FCOSTCENTERNUMBER&gt;=N'CC01' and FCOSTCENTERNUMBER&lt;=N'CC09'; two
		/// blank bounds give an empty string.
		/// </summary>
		private string CostCenterFilterLast()
		{
			StringBuilder sb = new StringBuilder();
			//成本中心范围			
			if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenterNo) && !FilterCondition.StartCostCenterNo.Contains("'"))
			{
				sb.AppendFormat(" and FCOSTCENTERNUMBER>=N'{0}' ", FilterCondition.StartCostCenterNo);
			}
			if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenterNo) && !FilterCondition.EndCostCenterNo.Contains("'"))
			{
				sb.AppendFormat(" and FCOSTCENTERNUMBER<=N'{0}' ", FilterCondition.EndCostCenterNo);			
			}
			return sb.ToString();
		}
		#endregion


		/// <summary>
		/// Gives the sort list for the report sequence, and subclasses can override it.
		/// FPROORDERTYPE and FBILLNOSEQLK are filled by the MERGE in TransferDataToRptTable before
		/// this list is used.
		/// </summary>
		protected virtual string GetOrderFielde()
		{
			return "FYearPeriodSeq,FPROORDERTYPE,FBILLNOSEQLK,FProductDimeId,FCOSTITEMID_FNUMBER,FExpType,FMaterialId,FEXPENSEITEMFIELD_FNUMBER,FBILLNOSEQ ";//FBILLNOSEQ加的排序，解决页面展开明细时会有数据会没有数据行问题(因为页面没指定行号FBILLNOSEQ，时会统一按0进行排序，导致没有数据的明细只有一行时展来在最后一部分数据第一次出来不展开看到不到，重复点击会变化问题)
		}

	}

}
