/*
 * Expands bills of materials level by level inside a temporary simulation result table.
 * InsertBOMInfo gives rows at one level a BOM, copies that BOM's child lines in as rows one level
 * deeper, then calls itself on the new level. It stops when no row at the current level has a BOM.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.ENG.ParamOption;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Core;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 模拟价格查询服务
    /// </summary>
    public partial class SimulatQuoteService :  ISimulateQuoteService
    {
        
        private void InsertBOMInfo(Context ctx, SimulateParameter args, int plevel)
        {
            // When ExpandWGMaterial is false, rows with FERPCLSID '1' neither get a BOM assigned
            // (filter on LT) nor get expanded as parents (filter on TH).
            string additionalFilter1 = "";
            string additionalFilter2 = "";
            if (!args.ExpandWGMaterial)
            {
                additionalFilter1 = " AND LT.FERPCLSID<>'1' ";
                additionalFilter2 = " AND TH.FERPCLSID<>'1' ";
            }
            // Picks one BOM per supply organization and material master: the latest by
            // FAPPROVEDATE among BOMs with status 'C' and forbid status 'A'. Only rows with
            // FBOMBOMID = 0 are updated, so rows that got a BOM from their parent's BOM line keep
            // it.
            string sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FSUPPLYORGID,FMATERIALMASTERID,FID AS FBOMID
FROM (
	    SELECT T1.FSUPPLYORGID,T1.FMATERIALMASTERID,T2.FID,ROW_NUMBER() OVER (PARTITION BY T1.FSUPPLYORGID,T1.FMATERIALMASTERID ORDER BY T2.FAPPROVEDATE DESC) AS FROW
	    FROM {0} T1         
        JOIN T_BD_MATERIAL T2M ON T1.FMATERIALMASTERID = T2M.FMASTERID AND T2M.FUSEORGID = T1.FSUPPLYORGID
        JOIN T_ENG_BOM T2 ON T2M.FMATERIALID = T2.FMATERIALID 
	    WHERE  T1.FLEVEL={1} AND T2.FDOCUMENTSTATUS='C' AND T2.FFORBIDSTATUS='A'
    ) T WHERE FROW = 1
) TT ON (LT.FSUPPLYORGID=TT.FSUPPLYORGID AND LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FLEVEL = {1} AND LT.FBOMBOMID = 0  {2} )
WHEN MATCHED THEN UPDATE SET LT.FMATBOMID = TT.FBOMID ", args.TmpSimulateResultTableName, plevel, additionalFilter1);
            SQPUtil.ExecuteMergeSQL(ctx, sql);

            sql = string.Format(@"SELECT 1 FROM {0} WHERE FLEVEL = {1} AND FMATBOMID > 0", args.TmpSimulateResultTableName, plevel);
            // Yields the default 0 when no row at this level has a BOM, which ends the recursion.
            int canInsertBOMChild = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            if(canInsertBOMChild > 0)
            {
                int nextLevel = plevel + 1;
                // Child quantity is the parent quantity times numerator over denominator, divided
                // by the BOM header quantity. For example, 10 × 2 / 1 / 5 = 4. Lines with a
                // denominator of 0 or less are skipped. A child supply organization that is null
                // or 0 falls back to the parent's.
                sql = string.Format(@"INSERT INTO {0}(FENTRYID,FGID,FPRODUCTID,FBOMENTRYID,FMATERIALID,FMATERIALMASTERID,FAUXPROPID,FMATBOMID,FBOMBOMID,FERPCLSID,
    FUNITID,FQTY,FFIXSCRAPQTY,FSCRAPRATE,FLEVEL,FPARENTENTRYID,FSUPPLYORGID,FMATERIALTYPE,FREPLACEGROUP,FMPRICEUNITID)
SELECT NEWID(),TH.FGID,TH.FPRODUCTID,T1.FENTRYID,T1.FMATERIALID,TM.FMASTERID AS FMATERIALMASTERID,T1.FAUXPROPID,ISNULL(T1.FBOMID,0),ISNULL(T1.FBOMID,0),TMB.FERPCLSID,
    T1.FUNITID,(TH.FQTY*T1.FNUMERATOR/T1.FDENOMINATOR)/TBOM.FQTY AS FQTY, T1.FFIXSCRAPQTY,T1.FSCRAPRATE,{1},TH.FENTRYID,
    CASE WHEN ISNULL(T1.FCHILDSUPPLYORGID,0)=0 THEN TH.FSUPPLYORGID ELSE T1.FCHILDSUPPLYORGID END AS FSUPPLYORGID,T1.FMATERIALTYPE,T1.FREPLACEGROUP,TMS.FSALEPRICEUNITID
FROM {0} TH 
JOIN T_ENG_BOM TBOM ON TH.FMATBOMID = TBOM.FID AND TH.FLEVEL = {2}
JOIN T_ENG_BOMCHILD T1 ON T1.FID = TBOM.FID 
JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMATERIALID 
JOIN T_BD_MATERIALBASE TMB ON T1.FMATERIALID = TMB.FMATERIALID 
JOIN T_BD_MATERIALSALE TMS ON T1.FMATERIALID = TMS.FMATERIALID 
WHERE T1.FDENOMINATOR > 0 AND TH.FLEVEL = {2} {3}", args.TmpSimulateResultTableName, nextLevel, plevel, additionalFilter2);
                DBUtils.Execute(ctx, sql);
                // Recurses on the rows just inserted.
                this.InsertBOMInfo(ctx, args, nextLevel);
            }
        }

    }
}
