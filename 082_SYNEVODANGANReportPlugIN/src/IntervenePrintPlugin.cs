/*
 * For one note print template on an open bill's FEntity data source, replaces the print data with
 * one row per ID card from the archives of the bill's street. The street, start date and end date
 * are read from the bill's own model, with single quotes doubled, rather than from the database.
 * Extra property names are registered on the first data object's type, and the query result is
 * copied into new data objects. These objects replace the event's data after their references are
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.Data;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [Description("【表单插件】干预套打数据")]
    [HotUpdate]
    public class IntervenePrintPlugin : AbstractBillPlugIn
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
        /// Expects e.DataObjects to hold at least one object, whose type receives the extra
        /// properties. A null model value gives a null string, which the concatenation below turns
        /// into an empty string, so that comparison runs against ''.
        /// </summary>
        public void QuarterSummaryTemplate(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreparePrintDataEventArgs e)
        {
            //开始时间
            string FStartDate = this.View.Model.GetValue("FStartDate")?.ToString()?.Replace("'", "''");
            //结束时间
            string FEndDate = this.View.Model.GetValue("FEndDate")?.ToString()?.Replace("'", "''");
            //街道
            string FStreet1 = this.View.Model.GetValue("FStreet")?.ToString()?.Replace("'", "''");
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
            // The query joins verbatim and regular literals with CRLF. For each ID card it keeps
            // the archive with the lowest bill number, marks AddIS as '@Condition' when the
            // receipt date is within the range including its ends, and sorts rows by bill number
            // descending.
            string FStreetsss = @"/*dialect*/WITH RankedArchives AS (
                                SELECT
                                    FBillNo,FFileCabinetNumber,FGroupAffiliation,FhandedOverCompanies,FStreet,FCommunity,FName,FSex,FIDCard,FPhone,FISParty,FPartyLocation,FEnterpriseQuality,FReceiptDate,FTransferringParty,
                            		FModifyScenario,
                            		F_SYNEVO_CreateDate,F_SYNEVO_ModifyDate,CASE WHEN FReceiptDate >='"+ FStartDate + "' AND FReceiptDate<='"+ FEndDate + "'THEN '@Condition' ELSE '' END as AddIS,\r\n" +
                                    "ROW_NUMBER() OVER (PARTITION BY FIDCard ORDER BY FBillNo) AS ArchiveRank\r\n" +
                                "FROM\r\n" +
                                    @"T_SYNEVO_FilesManage
                            		where FDOCUMENTSTATUS='C' and FINVALIDATEDSTATUS='A' and FSTREET='"+ FStreet1 + "'\r\n" +
                            ")\r\n" +
                            "SELECT\r\n" +
                                "*\r\n" +
                            "FROM\r\n" +
                            @"RankedArchives
                            WHERE
                            ArchiveRank = 1 order by FBILLNO desc;";
            

            var dt = DBServiceHelper.ExecuteDataSet(this.Context, FStreetsss).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Several print names differ from their column names, such as FBillNos from
                // FBillNo and FNames from FName.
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
