/*
 * Fills the tax rate on a bill entry row in two ways. SetDefaultTaxRate asks TaxService for the
 * best-matching default rule and writes its rate. GetTaxRate opens a single-select BD_TaxRate
 * lookup filtered to rates valid on the bill date, and also to the matched rule ids when there are
 * any; the chosen rate is written in the lookup callback. Both paths build their rule query
 * through PrepareTaxRuleConditionParam, which reads the main org, form id, bill type, partner and
 * its tax category, and the row's material from the view. The view given to the constructor is
 * both the data source and the write target.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Business.Bill.Service.Tax;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Business.PlugIn
{
	public class TaxRateInfoService
	{
		private const string FDATE = "FDATE";
		private const string FTAXRATE = "FTAXRATE";
		private const string FBILLTYPEID = "FBillTypeID";
		private const string FSUPPLIERID = "FSUPPLIERID";
		private const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";
		private const string FCUSTOMERID = "FCUSTOMERID";
		private const string FMATERIALID = "FMATERIALID";
		private const string FEXPENSEID = "FEXPENSEID";
		private const string FCOSTID = "FCOSTID";
		private const string FENTRYTAXRATE = "FEntryTaxRate";
		private IBillView view;
		/// <summary>
		/// Readonly and set here, so every rule query uses TaxType.Auto.
		/// </summary>
		private readonly TaxType type = TaxType.Auto;
		/// <summary>
		/// Created on the first GetTaxRate call and reused after that; SetDefaultTaxRate creates
		/// its own TaxService on each call.
		/// </summary>
		private TaxService svc;

		public TaxRateInfoService(IBillView fromView)
		{
			this.view = fromView;
		}

		/// <summary>
		/// 单据内部使用（异步），获取默认匹配的税率
		/// </summary>
		public virtual void SetDefaultTaxRate(int row, string sKey)
		{
			// Only changes to the expense, material, tax rate, entry tax rate or cost field
			// trigger a default-rate lookup.
			if (!CheckIsContinue(sKey))
			{
				return;
			}

			// 准备taxrule查询参数
			TaxRuleConditionParam taxRuleParam = this.PrepareTaxRuleConditionParam(row);
			// 调用接口，获取最匹配的默认税率规则。
			var taxService = new TaxService();
			var taxRuleQueryResult = taxService.GetTaxRuleResult(taxRuleParam, this.view.Context);

			// When no default rule matches, neither tax field is touched.
			DynamicObject rule = taxRuleQueryResult.DefaultValue;
			if (rule != null)
			{
				// 隐藏的字段
				if (this.view.BillBusinessInfo.GetField(FENTRYTAXRATE) != null)
				{
					// When both the hidden and the visible tax field exist, both get the rule's
					// rate, and each runs its update service.
					this.view.Model.SetValue(FENTRYTAXRATE, Convert.ToDecimal(rule["TaxRate"]), row);
					this.view.InvokeFieldUpdateService(FENTRYTAXRATE, row);
				}

				// 显示字段
				if (this.view.BillBusinessInfo.GetField(FTAXRATE) != null)
				{
					this.view.Model.SetValue(FTAXRATE, Convert.ToDecimal(rule["TaxRate"]), row);
					this.view.InvokeFieldUpdateService(FTAXRATE, row);
				}
			}
		}

		/// <summary>
		/// 获取税率
		/// </summary>
		public virtual void GetTaxRate(int row, string sKey)
		{
			// 重新获取税率
			if (!CheckIsTaxRate(sKey))
			{ return; }

			// The bill date filters rates whose effective and expiry dates both include it, with
			// both ends inclusive.
			DateTime today = Convert.ToDateTime(this.view.Model.GetValue(FDATE));
			//根据日期过滤
			string filterCondition = string.Format("  ({0}>=FEFFECTIVEDATE AND {0}<=FEXPIRYDATE) ", DateTimeFormatUtils.ToKSQlFormat(today));

			// 准备taxrule查询参数
			TaxRuleConditionParam queryCondition = this.PrepareTaxRuleConditionParam(row);

			// 获取规则（被包含的）
			if (this.svc == null)
			{
				this.svc = new TaxService();
			}
			var result = this.svc.GetTaxRuleResult(queryCondition, this.view.Context);
			// Without matched rule ids, the lookup lists every rate valid on the date. With ids
			// [3,7], the filter gains " AND FID in (3,7)".
			if (result.IsFind && result.TaxMixIds != null && result.TaxMixIds.Count > 0)
			{
				string taxRuleRange = string.Join(",", result.TaxMixIds);
				filterCondition += " AND " + string.Format("FID in ({0})", taxRuleRange);
			}
			this.QueryTaxRuleListReturnTaxRate(filterCondition, row);
		}

		public virtual void QueryTaxRuleListReturnTaxRate(string filterCondition, int row)
		{
			// 打开列表
			ListShowParameter param = new ListShowParameter();
			ListRegularFilterParameter filter = new ListRegularFilterParameter();
			filter.Filter = filterCondition;
			param.FormId = "BD_TaxRate";
			param.MultiSelect = false;
			param.ParentPageId = this.view.PageId;
			param.PageId = Guid.NewGuid().ToString();
			param.IsLookUp = true;
			param.ListFilterParameter = filter;
			param.ListType = 2;
			// The callback runs after the lookup closes; when it returns no data, nothing is
			// written.
			this.view.ShowForm(param, delegate (FormResult result)
			{
				if (result.ReturnData != null)
				{
					ListSelectedRowCollection selectedIDCol = result.ReturnData as ListSelectedRowCollection;
					foreach (ListSelectedRow row1 in selectedIDCol)
					{
						if (row1.Selected)
						{
							long pkid = Convert.ToInt64(row1.PrimaryKeyValue);
							// 通过org找出bd_tax，根据id来load
							FormMetadata meta = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(this.view.Context, "BD_TaxRate");
							var taxRateData = BusinessDataServiceHelper.LoadSingle(this.view.Context, pkid, meta.BusinessInfo.GetDynamicObjectType(), null);
							if (taxRateData == null)
							{
								// Returning here ends the whole callback, not just this row.
								return;
							}
							string taxFieldName = "TaxRate";
							// Unlike SetDefaultTaxRate, only one field is written: FEntryTaxRate
							// when it exists, otherwise FTAXRATE, and FTAXRATE is set without
							// running its update service.
							if (this.view.BillBusinessInfo.GetField(FENTRYTAXRATE) != null)
							{
								this.view.Model.SetValue(FENTRYTAXRATE, Convert.ToDecimal(taxRateData[taxFieldName]), row);
								this.view.InvokeFieldUpdateService(FENTRYTAXRATE, row);
							}
							else if (this.view.BillBusinessInfo.GetField(FTAXRATE) != null)
							{
								this.view.Model.SetValue(FTAXRATE, taxRateData[taxFieldName], row);
							}
						}
					}
				}
			});
		}
		/// <summary>
		/// 根据对应的字段值准备 TaxRule的原始参数
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public virtual TaxRuleConditionParam PrepareTaxRuleConditionParam(int row)
		{
			TaxRuleConditionParam param = new TaxRuleConditionParam();

			// Uses the first OrgField with IsMainOrg == 1. A value that is not a DynamicObject
			// gives -1, and with no such field MainBusinessOrg keeps its default.
			if (this.view.BillBusinessInfo.GetFieldList().Where(p => (p is OrgField && (p as OrgField).IsMainOrg == 1)).Select(p => p as OrgField).FirstOrDefault() is OrgField mainOrgFiels)
			{
				var val = this.view.Model.GetValue(mainOrgFiels.Key);
				if (val != null)
				{
					param.MainBusinessOrg = val is DynamicObject orgObj ? int.Parse(orgObj["Id"].ToString()) : -1;
				}
			}

			// 业务对象，目前采用表单id
			string formId = this.view.BillBusinessInfo.GetForm().Id;
			// 对方单位字段

			string partnerKey = FSUPPLIERID;
			// 采购方 true 销售方为false
			bool isBuyPartner = true;
			// These five sales and receivable forms use the customer as partner; every other form
			// uses the supplier.
			if (formId == "IV_SALESOC" ||
				formId == "IV_SALESIC" ||
				formId == "IV_SALEEXINV" ||
				formId == "IV_SALEEXVATIN" ||
				formId == "AR_receivable")
			{
				partnerKey = FCUSTOMERID;
				isBuyPartner = false;
			}

			param.TaxType = this.type;
			param.Bill = formId;

            // 业务类型
            var billType = this.view.Model.GetValue(FBILLTYPEID) as DynamicObject;
            param.BillType = billType == null ? null : billType["Id"].ToString();

			// 暂且指定为供应商
			if (isBuyPartner)
			{
				param.PartnerType = PartnerType.Supplier;
			}
			else
			{
				param.PartnerType = PartnerType.Customer;
			}

			// 供应商信息
			var supplierOrCustomer = this.view.Model.GetValue(partnerKey);

			// 从单据头获取字段获取
			if (formId == "IV_PUREXPINV" ||
				formId == "IV_PUREXVATIN" ||
				formId == "IV_SALEEXINV" ||
				formId == "IV_SALEEXVATIN")
			{
				// For these four forms, the tax category comes from querying the contact unit's
				// FTaxType. The id is always read from FSUPPLIERID and is matched against
				// FSUPPLIERID or FCUSTID depending on FCONTACTUNITTYPE. Any other unit type leaves
				// the category unset, and SupplierOrCustomer is never filled on this path.
				string sType = this.view.Model.GetValue(FCONTACTUNITTYPE).ToString();
				long suid = this.view.Model.GetBaseDataID(FSUPPLIERID);
				DynamicObjectCollection result = null;
				if (sType != null && sType == "BD_Supplier")
				{
					QueryBuilderParemeter paramer = new QueryBuilderParemeter();
					paramer.FormId = "BD_Supplier";
					paramer.SelectItems = SelectorItemInfo.CreateItems("FTaxType");
					paramer.FilterClauseWihtKey = string.Format(" FSUPPLIERID = {0}", suid);
					result = QueryServiceHelper.GetDynamicObjectCollection(this.view.Context, paramer);
				}
				if (sType != null && sType == "BD_Customer")
				{
					QueryBuilderParemeter paramer = new QueryBuilderParemeter();
					paramer.FormId = "BD_Customer";
					paramer.SelectItems = SelectorItemInfo.CreateItems("FTaxType");
					paramer.FilterClauseWihtKey = string.Format(" FCUSTID = {0}", suid);
					result = QueryServiceHelper.GetDynamicObjectCollection(this.view.Context, paramer);
				}

				if (result != null && result.Count > 0)
				{
					param.TaxCategoryForSupplierOrCustomer = result[0]["FTaxType"].ToString();
				}
			}
			else
			{
				if (supplierOrCustomer != null)
				{
					DynamicObject doSupplier = (DynamicObject)supplierOrCustomer;
					param.SupplierOrCustomer = doSupplier["Id"].ToString();
					// A supplier's tax type is taken from its first SupplierFinance row, while a
					// customer's is read directly from TaxType_Id.
					if (isBuyPartner)
					{
						// 0. 默认税率一定是以对方单位版本上的税种定义为依据
						param.TaxCategoryForSupplierOrCustomer = ((DynamicObjectCollection)doSupplier["SupplierFinance"])[0]["FTaxType_Id"].ToString();
					}
					else
					{
						// 0. 默认税率一定是以对方单位版本上的税种定义为依据
						param.TaxCategoryForSupplierOrCustomer = doSupplier["TaxType_Id"].ToString();
					}
				}
			}
			// 物料基本信息
			DynamicObject material = (DynamicObject)this.view.Model.GetValue(FMATERIALID, row);
			// Without a material on the row, Material and TaxCategoryForMaterial stay unset.
			// Otherwise the category comes from the first MaterialBase row.
			if (material != null)
			{
				param.Material = material["Id"].ToString();
				// 2. 其次以物料所属的商品类别上定义的税种为依据,如果物料中维护的商品类别为空, 则适用以上1.原则
				param.TaxCategoryForMaterial = ((DynamicObjectCollection)material["MaterialBase"])[0]["TaxType_Id"].ToString();
			}
			return param;
		}

		private bool CheckIsContinue(string changeKey)
		{
			bool flag = false;
			if (StringUtils.EqualsIgnoreCase(changeKey, FEXPENSEID) || StringUtils.EqualsIgnoreCase(changeKey, FMATERIALID) || StringUtils.EqualsIgnoreCase(changeKey, FTAXRATE) || StringUtils.EqualsIgnoreCase(changeKey, FENTRYTAXRATE) || StringUtils.EqualsIgnoreCase(changeKey, FCOSTID))
			{
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// Only the two tax rate keys reopen the rate lookup, ignoring case.
		/// </summary>
		private bool CheckIsTaxRate(string changeKey)
		{
			bool flag = false;
			if (StringUtils.EqualsIgnoreCase(changeKey, FTAXRATE) || StringUtils.EqualsIgnoreCase(changeKey, FENTRYTAXRATE))
			{
				flag = true;
			}
			return flag;
		}
	}
}
