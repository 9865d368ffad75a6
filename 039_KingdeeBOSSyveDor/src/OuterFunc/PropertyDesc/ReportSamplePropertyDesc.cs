/*
 * Lets the user pick a report sample through an edit button. EditValue opens a single-select
 * lookup list of sample reports limited by a fixed filter. When a row comes back, GetRptSampleInfo
 * packs that row's number, report type and related numbers into one pipe-separated string written
 * into this field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Text;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class ReportSamplePropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }

        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            ListShowParameter listBatchPara = new ListShowParameter();
            listBatchPara.FormId = "GARTEDOR_SampleListRef";
            listBatchPara.MultiSelect = false;
            listBatchPara.IsShowApproved = true;
            listBatchPara.IsShowUsed = true;
            listBatchPara.IsLookUp = true;
            listBatchPara.PageId = Guid.NewGuid().ToString();
            //过滤样表
            listBatchPara.ListFilterParameter.Filter = @"(FRptType IN(3,50) OR(FRptType=10 AND FOrgId>0) OR (FRPTTYPE IN(11,12,13,30) AND FSCOPETYPEID>0))
                AND FISSAMPLE='1' AND FFORBIDSTATUS='A'";
            view.ShowForm(listBatchPara, (p) =>
            {
                // Closing without a selection, or getting back anything but a non-empty
                // ListSelectedRowCollection, leaves the field unchanged.
                if (p.ReturnData == null) return;
                var batchRep = p.ReturnData as ListSelectedRowCollection;

                if (batchRep == null || batchRep.Count <= 0) return;

                // MultiSelect is off, so only the first selected row is read.
                var dataRow = batchRep[0].DataRow;

                string value = GetRptSampleInfo(view.Context, dataRow);

                view.Model.SetValue(this.FieldKey, value);
            });
        }

        /// <summary>
        /// Always builds seven fields joined by |: number, report type, then the numbers of the
        /// accounting system, organization, scope type, scope and profit center. A missing
        /// reference gives an empty field, e.g. S01|3|AS01||||.
        /// </summary>
        private string GetRptSampleInfo(Context ctx, IDataRow data)
        {
            DynamicObject item = null;

            StringBuilder sb = new StringBuilder();
            sb.Append(Convert.ToString(data["FNUMBER"]));
            sb.AppendFormat("|{0}", data["FRptType"].ToString());

            item = (data["FAcctSystemId_Ref"] as DynamicObject);
            sb.AppendFormat("|{0}", item == null ? "" : Convert.ToString(item["Number"]));

            // Single-org contexts still append an empty field, so later fields keep their
            // positions.
            if (ctx.IsMultiOrg)
            {
                item = (data["FOrgId_Ref"] as DynamicObject);
                sb.AppendFormat("|{0}", (item == null ? "" : Convert.ToString(item["Number"])));
            }
            else
            {
                sb.AppendFormat("|{0}", "");
            }

            item = (data["FScopeTypeId_Ref"] as DynamicObject);
            sb.AppendFormat("|{0}", (item == null ? "" : Convert.ToString(item["Number"])));

            item = (data["FScopeId_Ref"] as DynamicObject);
            sb.AppendFormat("|{0}", (item == null ? "" : Convert.ToString(item["Number"])));

            item = (data["FProfitCenterId_Ref"] as DynamicObject);
            sb.AppendFormat("|{0}", (item == null ? "" : Convert.ToString(item["Number"])));


            return sb.ToString();
        }
    }
}
