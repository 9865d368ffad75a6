/*
 * Two filter forms for internal payable and receivable clearing share one set of rules and differ
 * only in the bill type they preselect before binding. When a contact-unit range field opens its
 * lookup, org isolation is switched off for that field. The lookup list is then limited to the
 * chosen settlement organization, unless the selected contact-unit type has its matching inherited
 * flag set to 1. If no settlement organization is chosen in that case, the lookup is cancelled.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// Payable variant. All its lookup logic is repeated in InnerRecSpecailFilter, so any change to
    /// these rules has to be made in both classes.
    /// </summary>
    [Description("内部应付清理过滤界面")]
    public class InnerPaySpecailFilter : MatchFilterStencilEdit
    {
        /// <summary>
        /// Both classes return this same code, so they pass or fail the same permission check.
        /// </summary>
        protected override string PermissionItemCode
        {
            get { return "b522d20bd40243b3b878b3b3ec202072"; }
        }
        public override void BeforeBindData(EventArgs e)
        {
            // Preselects the payable bill type when the form binds its data.
            this.View.Model.SetValue("FBillSelect", "AP_Payable");
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            // Field keys are upper-cased, so the cases match however the key is spelled. Fields
            // not listed keep whatever the base call set.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    // The list is left unrestricted only when the type in FCONTACTUNITTYPE matches
                    // its flag. For example, BD_Supplier with SupplyerType == 1 skips the org
                    // limit, while BD_Supplier with SupplyerType == 0 applies it.
                    if (!((StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Customer") && CustomerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Supplier") && SupplyerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Department") && DepartmentType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "FIN_OTHERS") && OthersType == 1)))
                    {
                        var faststdOrgID = Convert.ToString(this.View.Model.GetValue("FSETTLEORGID"));
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(faststdOrgID))
                        {
                            // Without a settlement organization there is nothing to limit by, so
                            // the lookup is not opened at all.
                            e.Cancel = true;
                            return;
                        }
                        string str = " ";
                        // " And " is added only when an earlier filter exists, so the clause never
                        // starts with a dangling And.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            str = " And ";
                        }
                        // For example, with an existing filter "A=1" and org 100001, the result is
                        // "A=1 And  FUseOrgID in (100001)". With no existing filter it becomes "
                        // FUseOrgID in (100001)". The organization value is inserted as its plain
                        // string form.
                        e.ListFilterParameter.Filter += string.Format("{0} FUseOrgID in ({1})", str, faststdOrgID);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Receivable variant. It follows the same permission, isolation and lookup-filter rules as the
    /// payable class.
    /// </summary>
    [Description("内部应收清理过滤界面")]
    public class InnerRecSpecailFilter : MatchFilterStencilEdit
    {
        protected override string PermissionItemCode
        {
            get { return "b522d20bd40243b3b878b3b3ec202072"; }
        }
        public override void BeforeBindData(EventArgs e)
        {
            // Preselects the receivable bill type instead of the payable one.
            this.View.Model.SetValue("FBillSelect", "AR_receivable");
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    // Uses the same type and flag test as the payable form. When it fails, the
                    // lookup is limited to FSETTLEORGID.
                    if (!((StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Customer") && CustomerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Supplier") && SupplyerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Department") && DepartmentType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "FIN_OTHERS") && OthersType == 1)))
                    {
                        var faststdOrgID = Convert.ToString(this.View.Model.GetValue("FSETTLEORGID"));
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(faststdOrgID))
                        {
                            // Cancels the lookup when no settlement organization has been chosen.
                            e.Cancel = true;
                            return;
                        }
                        string str = " ";
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            str = " And ";
                        }
                        // Appends the organization clause after any existing filter, joined by "
                        // And " when one is present.
                        e.ListFilterParameter.Filter += string.Format("{0} FUseOrgID in ({1})", str, faststdOrgID);
                    }
                    break;
            }
        }
    }
}
