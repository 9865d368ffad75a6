/*
 * Loads confirmed flexible-dimension values for this partial report class, keyed by flex number
 * and named in the user's locale. It also declares the working-state fields this part of the class
 * keeps, including temp table names that hide same-named inherited members.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.SCM.App.Core;
using IxbeNo.SCM.Contracts;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class DullMaterialAnalysisRpt:SysReportBaseService
    {
        private List<string> tbNameList = new List<string>();
        private List<string> lstColumnField = new List<string>();
        private bool _isViewAmout = true;

        private string _dimenFilter = "";
        private string _dimenFields = "";
        private bool _overOrgTranIsInoutBill = true;
        private string HsStockFields = "1,2,3";

        private string m_GetherTableName = string.Empty;
        private List<SummaryField> _summaryField = new List<SummaryField>();

        #region 获取核算维度值
        /// <summary>
        /// A type of 0 reads T_BAS_FLEXVALUES ordered by FID, and any other value reads
        /// T_BD_FLEXAUXPROPERTY ordered by FNUMBER. Both keep only rows with status 'C' and a flex
        /// number other than a single space. The LEFT JOIN on the user's LCID keeps a row even when
        /// it has no name in that locale.
        /// </summary>
        public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string sqlStr = type == 0? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID)
                                :
                                   string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sqlStr))
            {
                while (dr.Read())
                {
                    // Dictionary.Add throws ArgumentException if two rows share the same FKey, so
                    // the call succeeds only when the query returns distinct flex numbers.
                    dict.Add(dr["FKey"].ToString(), dr["FlexValue"].ToString());
                }
                dr.Close();
            }
            return dict;
        }
        #endregion


        #region 获取临时表工作区
        /// <summary>
        /// The new modifier hides inherited members of the same name, so code in the base class
        /// still reads its own fields, not these.
        /// </summary>
        protected new string tempAuxTableName = string.Empty;

        protected new string tempStockLocTableName = string.Empty;

        private string finalRptTableName = string.Empty;

        #endregion

    }
}
