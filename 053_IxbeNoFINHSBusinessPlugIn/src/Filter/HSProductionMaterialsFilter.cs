/*
 * Filter for a production material issue detail report. It keeps the base defaults and adds
 * multi-organization lookup handling to the start and end department fields.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 生产发料明细表过滤条件
    /// </summary>
    [Description("生产发料明细表过滤条件")]
    public class HSProductionMaterialsFilter : AbstractHSCommonFilter
    {
        protected const string FDEPTID = "FDEPTID";
        protected const string FENDDEPTID = "FENDDEPTID";
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
            // The department lookups get the same multi-organization handling, using the current
            // accounting system and organization, that the cost difference filter gives material
            // fields.
            if (fieldKeyUpper == FDEPTID || fieldKeyUpper == FENDDEPTID)
            {
                CommonBusinessUtils.UseMutiOrg(this.Context, this.AcctSysID, this.AcctOrgID, e, fieldKeyUpper);
            }
        }
    }
}
