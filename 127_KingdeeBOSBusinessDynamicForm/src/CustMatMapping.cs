// IxbeNo.BD.Business.PlugIn.Common.CustMatMapping: the customer-material mapping helper of the sales-side bill plug-ins
// (assembly IxbeNo.BD.Business.PlugIn, in no part; 050's BaseFunction.Checks.cs calls it). Written from its callers and from
// 057 ForecastEdit, whose private methods of the same names do the same work for its own form: the mapping is asked of
// the supply-chain service through 120's SCGaldeRoHelperForBD; the control types come from the base-data control
// policies (T_ORG_BDCtrlPolicy).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.SAL;

namespace IxbeNo.BD.Business.PlugIn.Common
{
    public static class CustMatMapping
    {
        private static readonly string[] SalBaseDataTypes = { "BD_MATERIAL", "BD_Customer", "Sal_CustMatMappingView" };

        /// <summary>
        /// For the material, customer and customer-material forms: whether the base data is controlled per org (a
        /// control policy stands for it, so its ids differ per using org).
        /// </summary>
        public static Dictionary<string, bool> GetSalBaseDataCtrolType(Context ctx)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            foreach (string formId in SalBaseDataTypes)
            {
                int count = DBServiceHelper.ExecuteScalar<int>(ctx, "SELECT COUNT(1) FROM T_ORG_BDCtrlPolicy WHERE FBASEDATATYPEID = @FormId", 0,
                    new SqlParam("@FormId", KDDbType.String, formId));
                result[formId] = count > 0;
            }
            return result;
        }

        /// <summary>The material and auxiliary property the customer material maps to are written on the row.</summary>
        public static void SetMaterialIdAndAuxpropIdByCustMatId(AbstractBillPlugIn billPlugin, CustomerMaterialMappingArgs args)
        {
            CustomerMaterialResult custMatInfo = SCGaldeRoHelperForBD.GetCustomMaterialInfo(billPlugin.Context, args);
            if (custMatInfo == null)
            {
                return;
            }
            billPlugin.View.Model.SetValue(args.MaterialIdKey, custMatInfo.FMaterialId > 0 ? custMatInfo.FMaterialId : 0, args.Row);
            if (custMatInfo.FAuxpropId > 0)
            {
                billPlugin.View.Model.SetValue(args.AuxpropIdKey, custMatInfo.FAuxpropId, args.Row);
            }
        }

        /// <summary>
        /// The customer material of the material is written in the field: the customer's own mapping first (its default
        /// one before the others), then any default mapping, then the first; cleared when none maps the material.
        /// </summary>
        public static void SetRelativeCodeByMaterialId(AbstractBillPlugIn billPlugin, string custMatCodeKey, long materialId, long customerId, long saleOrgId, int row)
        {
            List<CustomerMaterialResult> mappings = SCGaldeRoHelperForBD.GetRelativeCodeByMaterial(billPlugin.Context, materialId, customerId, saleOrgId)
                ?? new List<CustomerMaterialResult>();
            if (mappings.Count == 0)
            {
                billPlugin.View.Model.SetValue(custMatCodeKey, null, row);
                return;
            }
            List<CustomerMaterialResult> own = mappings.Where(m => m.FCustId > 0).ToList();
            CustomerMaterialResult chosen = own.FirstOrDefault(m => m.FDefCarry) ?? own.FirstOrDefault()
                ?? mappings.FirstOrDefault(m => m.FDefCarry) ?? mappings[0];
            billPlugin.View.Model.SetValue(custMatCodeKey, chosen.Fid, row);
        }
    }
}
