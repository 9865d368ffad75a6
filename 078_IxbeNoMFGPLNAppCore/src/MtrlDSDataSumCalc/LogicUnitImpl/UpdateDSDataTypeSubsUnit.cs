/*
 * Marks the detail rows of substituted demand entries. For any MRP demand entry with at least one
 * D3 detail row of positive base quantity, one MERGE sets FDSTYPE to 'E' on every detail row of
 * that entry.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class UpdateDSDataTypeSubsUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            this.UpdateDSDataType();
        }
        /// <summary>
        /// 更新被替代需求分录类型
        /// </summary>
        private void UpdateDSDataType()
        {
            var sbSql = new StringBuilder();
            // DISTINCT gives one source row per demand entry, and D3 rows with zero or negative
            // FBASEQTY do not qualify their entry.
            sbSql.AppendFormat(" \r\nMERGE INTO {0} U1 USING ( \r\n    SELECT DISTINCT T1.FMRPDEMANDENTRYID \r\n    FROM {0} T1 WHERE T1.FDATATYPE='D3' AND T1.FBASEQTY>0 \r\n) U2 ON U2.FMRPDEMANDENTRYID=U1.FMRPDEMANDENTRYID \r\nWHEN MATCHED THEN UPDATE SET U1.FDSTYPE='E' \r\n", (object)MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA);
            DBUtils.Execute(this.Context, sbSql.ToString());
        }
    }
}
