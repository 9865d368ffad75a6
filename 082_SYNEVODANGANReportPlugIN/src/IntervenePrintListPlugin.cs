/*
 * Replaces the print data of the FEntity data source, for one note print template, with the
 * archive rows of a street. The street and date range come from the SYNEVO_t_Cust100025 record of
 * the first selected bill. Extra property names are registered, and an archive query yields one
 * row per ID card. Each row is copied into a new data object, and these objects, with their
 * references loaded, are what gets printed.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [HotUpdate]
    [Description("列表插件更新，干预套打数据")]
    public class IntervenePrintListPlugin : AbstractListPlugIn
    {
        public override void OnPrepareNotePrintData(PreparePrintDataEventArgs e)
        {
            if (!LicVerify.LicScheduler.LicVerify())
                throw new Exception("lic过期");
            base.OnPrepareNotePrintData(e);
            // Other data sources and templates keep the print data prepared by the base handler.
            if (e.DataSourceId != "FEntity") return;
            switch (e.NotePrintTplId)
            {

                case "69299298-a6be-4609-8eda-49ef35ca540e":
                    QuarterSummaryTemplate(e);
                    break;
            }
        }
        /// <summary>
        /// Expects at least one bill id and one existing data object. Only the first selected bill
        /// is read, so printing several bills uses the first bill's street and dates.
        /// </summary>
        public void QuarterSummaryTemplate(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreparePrintDataEventArgs e)
        {
            string id = e.BillIds[0];
            // The id goes into the SQL unquoted and the first row is read, so a missing record
            // makes the Rows[0] access throw.
            string strsql = "select FStreet,FStartDate,FEndDate from SYNEVO_t_Cust100025 where FID=" + id;
            DataTable data = DBServiceHelper.ExecuteDataSet(this.Context, strsql).Tables[0];

            //开始时间
            object FStartDate = data.Rows[0]["FStartDate"];
            //结束时间
            object FEndDate = data.Rows[0]["FEndDate"];
            //街道
            object FStreet1 = data.Rows[0]["FStreet"];
            // Each filled object is added to the list and then replaced by a fresh one, so no two
            // list entries share an instance.
            DynamicObject invoice = new DynamicObject(e.DynamicObjectType);
            //动态添加字段
            List<DynamicObject> invoiceList = new List<DynamicObject>();
            // These print field names are set by indexer in the loop below, so each must be
            // registered first.
            List<string> FJZDMXLogo = new List<string>() { "FBillNos", "FFileCabinetNumber", "FGroupAffiliation", "FhandedOverCompanies", "FStreetss"
        , "FCommunity", "FNames", "FSex", "FPhones", "FIDCards"
        , "FISParty", "FPartyLocation", "FEnterpriseQuality", "FReceiptDate", "FTransferringParty"
        , "FModifyScenario",  "F_SYNEVO_CreateDates", "F_SYNEVO_ModifyDates","AddIS"  };
            DynamicObject handQuotation = e.DataObjects[0];
            foreach (var item in FJZDMXLogo)
            {
                DynamicFieldsEnroll(item, handQuotation);
            }
            // For each ID card, the ROW_NUMBER window keeps the archive with the lowest bill
            // number, and the result is sorted by bill number descending. AddIS is '@Condition'
            // when the receipt date lies within the range, ends included, and is empty otherwise.
            // Only archives on this street with FDOCUMENTSTATUS 'C' and FINVALIDATEDSTATUS 'A' are
            // read.
            string FStreetsss = $@"/*dialect*/WITH RankedArchives AS (
                                SELECT
                                    FBillNo,FFileCabinetNumber,FGroupAffiliation,FhandedOverCompanies,FStreet,FCommunity,FName,FSex,FIDCard,FPhone,FISParty,FPartyLocation,FEnterpriseQuality,FReceiptDate,FTransferringParty,
                            		FModifyScenario,
                            		F_SYNEVO_CreateDate,F_SYNEVO_ModifyDate,CASE WHEN FReceiptDate >='{FStartDate}' AND FReceiptDate<='{FEndDate}'THEN '@Condition' ELSE '' END as AddIS,
                                    ROW_NUMBER() OVER (PARTITION BY FIDCard ORDER BY FBillNo) AS ArchiveRank
                                FROM
                                    T_SYNEVO_FilesManage
                            		where FDOCUMENTSTATUS='C' and FINVALIDATEDSTATUS='A' and FSTREET='{FStreet1?.ToString().Replace("'", "''")}'
                            )
                            SELECT
                                *
                            FROM
                                RankedArchives
                            WHERE
                            ArchiveRank = 1 order by FBILLNO desc;";

            var dt = DBServiceHelper.ExecuteDataSet(this.Context, FStreetsss).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Several print names differ from their column names, such as FBillNos from
                // FBillNo and FStreetss from FStreet.
                invoice["FBillNos"] = dt.Rows[i]["FBillNo"];
                invoice["FFileCabinetNumber"] = dt.Rows[i]["FFileCabinetNumber"];
                invoice["FGroupAffiliation"] = dt.Rows[i]["FGroupAffiliation"];
                invoice["FhandedOverCompanies"] = dt.Rows[i]["FhandedOverCompanies"];
                invoice["FStreetss"] = dt.Rows[i]["FStreet"];
                invoice["FCommunity"] = dt.Rows[i]["FCommunity"];
                invoice["FNames"] = dt.Rows[i]["FName"];
                // Sex code "0" prints as 男 and any other value, an empty one included, prints as
                // 女. Likewise FISParty "0" prints as 否 and anything else as 是.
                invoice["FSex"] = dt.Rows[i]["FSex"]?.ToString() == "0" ? "男" : "女";
                invoice["FIDCards"] = dt.Rows[i]["FIDCard"];
                invoice["FPhones"] = dt.Rows[i]["FPhone"];
                invoice["FISParty"] = dt.Rows[i]["FISParty"]?.ToString() == "0" ? "否" : "是";
                invoice["FPartyLocation"] = dt.Rows[i]["FPartyLocation"];
                invoice["FEnterpriseQuality"] = dt.Rows[i]["FEnterpriseQuality"];
                invoice["FReceiptDate"] = dt.Rows[i]["FReceiptDate"];
                invoice["FTransferringParty"] = dt.Rows[i]["FTransferringParty"];
                invoice["FModifyScenario"] = dt.Rows[i]["FModifyScenario"];
                invoice["F_SYNEVO_CreateDates"] = dt.Rows[i]["F_SYNEVO_CreateDate"];
                invoice["F_SYNEVO_ModifyDates"] = dt.Rows[i]["F_SYNEVO_ModifyDate"];
                invoice["AddIS"] = dt.Rows[i]["AddIS"];

                invoiceList.Add(invoice);
                invoice = new DynamicObject(e.DynamicObjectType);
            }
            // References are loaded for the new objects before they replace the event's data. If
            // no archives match, the print data becomes an empty array.
            DBServiceHelper.LoadReferenceObject(this.Context, invoiceList.ToArray(), e.DynamicObjectType, true);
            e.DataObjects = invoiceList.ToArray();
        }
        /// <summary>
        /// Adds a property of type object, aliased by its own name, to the given object's type so
        /// that a value can be stored under that name.
        /// </summary>
        public void DynamicFieldsEnroll(string logotype, DynamicObject eData)
        {
            eData.DynamicObjectType.RegisterSimpleProperty(logotype, typeof(object), null, false, new SimplePropertyAttribute
            {
                Alias = logotype
            });
        }
    }
}
