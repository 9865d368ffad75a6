/*
 * Opens product configuration for the material on one selected entry row. ExecuteOperation first
 * calls GetModelConfigOption. That method reads the material and organization field keys from the
 * operation parameters and checks the selection in a bill or list view. Through SetModelOption it
 * records whether the material's ErpClsID is 12, the organization ID and a product model ID.
 * ShowForm then reads this shared state: for ErpClsID 12 it opens the ENG_MODELCONFIGURE dialog,
 * and otherwise, outside SAL_SaleOrder, BomConfigViewEdit checks permissions and BOM status before
 * opening ENG_BOMCONFIG. A selection error sets isValidate to false, and then ShowForm opens
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.MFG.ServiceHelper.ENG;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Bill;
namespace IxbeNo.MFG.BusinessCommon.Operation
{
	/// <summary>
	/// 物料产品配置
	/// </summary>
	public class ModelConfig : AbstractDynamicFormOperation
	{
		/// <summary>
		/// 新建一个操作检测类的实例
		/// </summary>
		/// 
		/// <returns>
		/// 操作对象的实例<see cref = "T:Kingdee.BOS.Core.DynamicForm.IFormOperation"/>。
		/// </returns>
		public override IFormOperation GetNewInstance()
		{
			// Returns a new instance whose per-run fields start at their declared defaults.
			return new ModelConfig();
		}

		/// <summary>
		/// 执行服务端的操作内容
		/// </summary>
		/// 
		/// <remarks/>
		protected override IOperationResult ExecuteOperation()
		{
			// The result is returned empty, and problems are reported to the user through view
			// messages instead.
			IOperationResult result = new OperationResult();
			OperationParmListParameter par = this.FormOperation.Parmeter as OperationParmListParameter;
			// Must run before ShowForm, which relies on the fields this call fills; when it
			// rejects the selection it sets isValidate to false, which makes ShowForm do nothing.
			GetModelConfigOption(par);
			ShowForm();
			return result;
		}
		/// <summary>
		/// 解析自定义参数
		/// </summary>
		/// <param name="parameter"></param>
		private void GetModelConfigOption(OperationParmListParameter parameter)
		{
			// Groups the parameter list by upper-cased FieldKey so the lookups below ignore case;
			// the dictionary indexers throw KeyNotFoundException if FMATERIALID or FORGID is not
			// configured, and only the first entry of each group is used.
			Dictionary<string, IGrouping<string, ParmValue>> dictParm = parameter.InParamFieldList.GroupBy(g => g.FieldKey.ToUpperInvariant()).ToDictionary(d => d.Key);
			string materialKey = dictParm["FMATERIALID"].FirstOrDefault().BillFieldKey.ToString();
			string orgKey = dictParm["FORGID"].FirstOrDefault().BillFieldKey.ToString();
			// 获取物料字段
			this.materialField = this.View.BillBusinessInfo.GetField(materialKey) as BaseDataField;
			this.orgField = this.View.BillBusinessInfo.GetField(orgKey) as OrgField;
			// Decides which selection rules apply: a bill rejects a header material, while a list
			// loads entry data only when the material is in an entry.
			bool isMaterialInHead = this.materialField.EntityKey.Equals("FBillHead", StringComparison.OrdinalIgnoreCase);
			if (this.View is IBillView)
			{
				// 物料在单据头，则不允许进行配置操作
				if (isMaterialInHead)
				{
					isValidate = false;//传参错误
					this.View.ShowErrMessage(ResManager.LoadKDString("物料字段在单据头，不允许进行配置操作！", "015065000020344", SubSystemType.MFG), "");
					return;
				}

				// 处理依附于单据视图的配置操作
				// 获取选中的行索引
				int[] selectedRows = this.View.GetControl<EntryGrid>(this.materialField.EntityKey).GetSelectedRows();
				// A bill needs exactly one selected row, and a negative index also counts as no
				// selection.
				if (selectedRows.Length != 1 || selectedRows[0] < 0)
				{
					isValidate = false;//传参错误
					this.View.ShowErrMessage(ResManager.LoadKDString("请选择表体一行数据进行配置操作！", "015065000020345", SubSystemType.MFG), "");
					return;
				}
				// The whole bill is kept so that ShowForm can read the bill number from it.
				this.billData = this.View.Model.DataObject;//更新整张单
				DynamicObject rowDataEntity = this.View.Model.GetEntityDataObject(this.materialField.Entity, selectedRows[0]);
				SetModelOption(rowDataEntity, materialField, orgField);
			}
			else if (this.View is IListView)
			{
				IListView listView = this.View as IListView;
				// With nothing selected in the list, no state is set, so isValidate stays true and
				// isProductMtl stays false.
				if (listView.SelectedRowsInfo != null && listView.SelectedRowsInfo.Count > 0)
				{
					//物料非字段直接取列表取消息列，这里特殊处理列表物料在头，只允许单选
					ListSelectedRowCollection selectedRows = listView.SelectedRowsInfo;
					if (selectedRows.Count > 1)
					{
						isValidate = false;//传参错误
						this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行数据进行配置操作！", "015065000020346", SubSystemType.MFG), "");
						return;
					}
					// A list selection whose material is in the header skips SetModelOption, so
					// isProductMtl stays false.
					if (!isMaterialInHead)
					{
						// The selected list row must be an entry row of the same entity that holds
						// the material field.
						if (string.IsNullOrWhiteSpace(selectedRows[0].EntryPrimaryKeyValue)
							|| !selectedRows[0].EntryEntityKey.Equals(this.materialField.EntityKey, StringComparison.OrdinalIgnoreCase))
						{
							isValidate = false;//传参错误
							this.View.ShowErrMessage(ResManager.LoadKDString("请选择带物料的分录列表", "001003000000473", SubSystemType.BD), "");
							return;
						}
						// The selected bill is loaded from the database and the entry is then
						// found by matching its Id to the selected entry key. The leading 'F' is
						// trimmed from the entity key to get the collection property name, so
						// FEntity becomes Entity.
						IEnumerable<object> ids = selectedRows.Select(s => s.PrimaryKeyValue.ConvertTo<object>(null)).Distinct();
						long entryId = Convert.ToInt64(selectedRows[0].EntryPrimaryKeyValue);
						DynamicObject data = BusinessDataServiceHelper.Load(this.View.Context, ids.ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType()).FirstOrDefault();
						this.billData = data;
						DynamicObject rowDataEntity = data.GetDynamicValue<DynamicObjectCollection>(materialField.EntityKey.TrimStart('F'), null).Where(w => w.GetDynamicValue<long>("Id", 0) == entryId).FirstOrDefault();
						SetModelOption(rowDataEntity, materialField, orgField);
					}
				}
			}
		}

		/// <summary>
		/// 设置产品模型配置选项
		/// </summary>
		/// <param name="rowDataEntity"></param>
		private void SetModelOption(DynamicObject rowDataEntity, BaseDataField materialField, OrgField orgField)
		{
			// Reads the material's master ID and the ErpClsID of its first MaterialBase row; with
			// no MaterialBase rows the method returns and leaves isProductMtl as it was.
			DynamicObject materialObj = rowDataEntity.GetDynamicValue<DynamicObject>(materialField.PropertyName);
			long masterId = materialObj.GetDynamicValue<long>("msterID");
			DynamicObjectCollection materialBaseInfo = materialObj.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
			if (ListUtils.IsEmpty(materialBaseInfo))
			{
				return;
			}
			int erpClsID = materialBaseInfo.FirstOrDefault().GetDynamicObjectItemValue<int>("ErpClsID");
			// Only ErpClsID 12 takes the product model path. The organization comes from the
			// header value when the org field is on the header, and otherwise from the row
			// property named after the field plus "_ID".
			if (erpClsID == 12)
			{
				this.isProductMtl = true;
				if (orgField.Entity is HeadEntity)
				{
					this.OrgId = this.View.Model.GetValue<long>(orgField.Key, -1);
				}
				else
				{
					this.OrgId = rowDataEntity.GetDynamicValue<long>(orgField.PropertyName + "_ID", 0);
				}
				// A result of 0 means no product model was found, which ShowForm reports as an
				// error.
				this.productModelId = this.GetPrdModelIdByMasterId(this.View.Context, masterId, OrgId);
			}
			else
			{
				this.isProductMtl = false;
			}
		}

		/// <summary>
		/// 根据母版ID获取产品模型ID
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="masterId">物料母版ID</param>
		/// <param name="orgId">使用组织ID</param>
		/// <returns></returns>
		private long GetPrdModelIdByMasterId(Context ctx, long masterId, long orgId)
		{
			// Queries ENG_PRODUCTMODEL joined to T_BD_MATERIAL on FMATERIALID, filtered by
			// material master ID and use organization with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS
			// 'A'; both IDs are passed as SQL parameters.
			QueryBuilderParemeter parameter = new QueryBuilderParemeter()
			{
				FormId = "ENG_PRODUCTMODEL",
				FilterClauseWihtKey = " TM.FMASTERID=@msterId AND TM.FUSEORGID=@orgId AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ",
				SelectItems = SelectorItemInfo.CreateItems("FID")
			};

			parameter.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = "T_BD_MATERIAL",
				TableNameAs = "TM",
				FieldName = "FMATERIALID",
				ScourceKey = "FMaterialId"
			});

			List<SqlParam> sqlParams = new List<SqlParam> {
				new SqlParam("@msterId", KDDbType.Int64, masterId),
				new SqlParam("@orgId", KDDbType.Int64, orgId)
			};

			DynamicObjectCollection dyCol = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter, sqlParams);
			if (!ListUtils.IsEmpty(dyCol))
			{
				// When several models match, the first returned row is taken; the query sets no
				// ordering.
				return dyCol.FirstOrDefault().GetDynamicValue<long>("FID");
			}

			return 0;
		}

		/// <summary>
		/// 调用显示页面
		/// </summary>
		private void ShowForm()
		{
			// Both flags come from GetModelConfigOption; the else branch also excludes the
			// SAL_SaleOrder form, so that form opens nothing for a material whose ErpClsID is not
			// 12.
			if (this.isProductMtl && this.isValidate)
			{
				// 如果不存在当前选择物料的有效的产品模型，则不允许进行配置操作
				if (productModelId == 0)
				{
					this.View.ShowErrMessage(ResManager.LoadKDString("当前选择的分录物料没有对应的产品模型，请确认！", "015065000020348", SubSystemType.MFG), "");
					return;
				}
				// Packs the source form ID, bill number, entry sequence and field keys into JSON
				// that is serialized into the optParam custom parameter.
				JSONObject jsonObj = new JSONObject();
				jsonObj.Put("FormId", this.View.Model.BusinessInfo.GetForm().Id);
				Field noField = this.View.Model.BillBusinessInfo.GetBillNoField();
				jsonObj.Put("BillNo", this.billData.GetDynamicValue<string>(noField.PropertyName, null));
				// EntrySeq is 1-based: a current row index of 0 gives 1.
				int currentRowIndex = this.View.Model.GetEntryCurrentRowIndex(this.materialField.EntityKey); // 当前选中行索引
				jsonObj.Put("EntrySeq", currentRowIndex + 1);
				jsonObj.Put("MaterialKey", this.materialField.Key);
				jsonObj.Put("AuxPtyKey", "FAUXPROPID");
				jsonObj.Put("BomIdKey", "FBOMID");
				jsonObj.Put("OrgIdKey", this.orgField.Key);
				DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
				showParameter.OpenStyle.ShowType = ShowType.Modal;
				showParameter.FormId = "ENG_MODELCONFIGURE";
				showParameter.CustomComplexParams.Add("ProductModelId", productModelId);
				showParameter.CustomComplexParams.Add("UserOrgId", OrgId); // 使用组织ID，因为多个物料系统会自动带出使用组织
				showParameter.CustomParams.Add("optParam", KDObjectConverter.SerializeObject(jsonObj));
				this.View.ShowForm(showParameter);
			}
			else if (!this.isProductMtl && this.isValidate && this.View.BusinessInfo.GetForm().Id != "SAL_SaleOrder")
			{
				this.BomConfigViewEdit(materialField.EntityKey, materialField.Key, this.orgField);
			}

		}

		/// <summary>
		/// 调用打开标准BOM界面
		/// </summary>
		/// <param name="entityKey"></param>
		/// <param name="materialKey"></param>
		private void BomConfigViewEdit(string entityKey, string materialKey, OrgField orgField)
		{
			#region 权限
			// A function permission on ENG_BOMCONFIG is checked first; without it a notice is
			// shown and nothing opens.
			Context context = this.View.Context;
			BusinessObject businessObject = new BusinessObject();
			businessObject.Id = "ENG_BOMCONFIG";
			businessObject.SubSystemId = this.View.Model.SubSytemId;
			PermissionAuthResult permissionAuth = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(context, 
				businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");

			if (!permissionAuth.Passed)
			{
				this.View.ShowMessage(string.Format(ResManager.LoadKDString("没有“产品配置”的“查看”权限！",
					 "015078000002344", SubSystemType.MFG)), MessageBoxType.Notice);
				return;
			}
			#endregion
			// Works on the view model's current row of the material entity.
			int entryRowIndex = this.View.Model.GetEntryCurrentRowIndex(entityKey);
			DynamicObject materialObj = this.View.Model.GetValue<DynamicObject>(materialKey, entryRowIndex, null, entityKey);
			if (materialObj == null)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015078000002345", SubSystemType.MFG), "");
				return;
			}

			DynamicObject standardBom = null;
			DynamicObject configBom = null;
			// Without a BOM on the row, a default configuration BOM is looked up by material
			// master, organization and aux property data; with one, the configuration BOM is
			// derived from it and standardBom is filled through the ref argument.
			long bomId = this.View.Model.GetValue<long>("FBomId", entryRowIndex, 0, entityKey);
			if (bomId <= 0)
			{
				// Organization resolution starts from the view's main org and replaces it with the
				// org field value, read from the header or from the row. If that value is 0, it
				// falls back to the main org again.
				long mainOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
				if (!ObjectUtils.IsNullOrEmpty(orgField))
				{
					if (orgField.Entity is HeadEntity)
					{
						mainOrgId = this.View.Model.GetValue<long>(orgField.Key, -1);
					}
					else
					{
						mainOrgId = this.View.Model.GetValue<long>(orgField.Key, entryRowIndex, 0, entityKey);
					}
				}
				if (mainOrgId == 0)
				{
					mainOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
				}
				DynamicObjectCollection dycVal = View.Model.GetEntityDataObject(View.BusinessInfo.GetEntryEntity(entityKey));
				long flexId = 0;
				// Counts the material's aux property rows with IsEnable1 set; only then is a
				// non-blank aux property value on the row turned into a flex data ID, otherwise
				// flexId stays 0.
				var auxpropIsProductConfigitem = materialObj.GetDynamicValue<DynamicObjectCollection>("MaterialAuxPty", null)
					.Where(p => Convert.ToBoolean(p["IsEnable1"])).Count();
				if (auxpropIsProductConfigitem > 0)
				{
					DynamicObject flexItem = dycVal[entryRowIndex].GetDynamicValue<DynamicObject>("AuxPropId", null);
					if (!this.IsBlankFlexItem(flexItem))
					{
						flexId = FlexServiceHelper.GetFlexDataId(View.Context, flexItem, "BD_FLEXSITEMDETAILV");
					}
				}
				// Only the first default configuration BOM returned is used.
				configBom = (BOGaldeRoHelper.GetDefCfgBoms(View.Context, materialObj.GetDynamicObjectItemValue<long>("MsterId", 0), mainOrgId, flexId)).FirstOrDefault();
			}
			else
			{
				configBom = BOGaldeRoHelper.GetConfigBom(this.View.Context, bomId, ref standardBom);
			}

			if (configBom == null)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("不存在配置BOM，不能进行产品配置！", "015078000003344", SubSystemType.MFG), "");
				return;
			}

			// A standard BOM with ForbidStatus 'B' stops configuration; otherwise the
			// configuration BOM must still pass IsUseabled.
			if (standardBom.GetDynamicObjectItemValue<char>("ForbidStatus", '\0') == 'B')
			{
				this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("标准BOM “{0}” 为禁用状态，不能进行产品配置！",
					"015078000002347", SubSystemType.MFG),
					standardBom.GetDynamicObjectItemValue<string>("Number")), "");
				return;
			}
			else if (!IsUseabled(configBom))
			{
				this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("行号为 {0} 的分录对应的配置BOM “{1}” 为非审核或禁用状态，不能进行产品配置！",
					"015078000002348", SubSystemType.MFG),
					(entryRowIndex + 1), configBom.GetDynamicObjectItemValue<string>("Number")), "");
				return;
			}
			/////////////////添加权限
			Context viewContext = this.View.Context;
			BusinessObject bomConfigObject = new BusinessObject();
			bomConfigObject.Id = "ENG_BOMCONFIG";
			bomConfigObject.SubSystemId = this.View.Model.SubSytemId;
			// A second function permission sets the open mode: if it passes, the configuration BOM
			// opens as ADDNEW, and otherwise as VIEW.
			PermissionAuthResult permissionAuthResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(viewContext, bomConfigObject, "fce8b1aca2144beeb3c6655eaf78bc34");
			FormMetadata formMetadata = MetaDataServiceHelper.GetFormMetaData(View.Context, "ENG_BOMCONFIG");
			Form form = formMetadata.BusinessInfo.GetForm();
			BillShowParameter billShowParameter = new BillShowParameter();
			billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			billShowParameter.FormId = form.Id;
			billShowParameter.Caption = form.Name;
			// The configuration BOM's Id is the primary key to open; STANDBOMID is added only when
			// a standard BOM was obtained.
			billShowParameter.PKey = configBom.GetDynamicObjectItemValue<long>("Id", 0).ToString();
			if(standardBom != null)
			{
				billShowParameter.CustomParams["STANDBOMID"] = standardBom.GetDynamicObjectItemValue<long>("Id", 0).ToString();
			}
			billShowParameter.Status = permissionAuthResult.Passed == true ? Kingdee.BOS.Core.Metadata.OperationStatus.ADDNEW : Kingdee.BOS.Core.Metadata.OperationStatus.VIEW;
			View.ShowForm(billShowParameter);
		}

		/// <summary>
		/// 判断BOM是否可用的为审核状态，并且不为禁用状态
		/// </summary>
		/// <param name="baseData"></param>
		/// <returns></returns>
		protected bool IsUseabled(DynamicObject baseData)
		{
			// Usable means non-null, ForbidStatus not 'B' and DocumentStatus exactly 'C'; a
			// missing status reads as '\0' and fails the DocumentStatus test.
			if ((baseData == null)
				|| baseData.GetDynamicObjectItemValue<char>("ForbidStatus", '\0') == 'B'
				|| baseData.GetDynamicObjectItemValue<char>("DocumentStatus", '\0') != 'C')
			{
				return false;
			}
			return true;

		}

		/// <summary>
		/// 判断辅助属性是否为空 true：为空
		/// </summary>
		/// <param name="dyFlexItem"></param>
		/// <returns></returns>
		protected bool IsBlankFlexItem(DynamicObject dyFlexItem)
		{
			// An item is blank when it is null or when every property other than Id is empty.
			// Strings are empty when whitespace only, references when their Id string is
			// whitespace only, and int or long values when 0 or less. Other types are ignored, and
			// a long holding 5 makes the item non-blank.
			if (dyFlexItem == null) return true;
			bool isBlank = true;
			DynamicObjectType dot = dyFlexItem.DynamicObjectType;
			foreach (DynamicProperty property in dot.Properties)
			{
				if (property.Name == "Id") continue;

				string strVal = string.Empty;
				object propVal = property.GetValue(dyFlexItem);
				if (property.PropertyType == typeof(string))
				{
					strVal = (propVal == null) ? "" : propVal.ToString().Trim();
					if (string.IsNullOrWhiteSpace(strVal))
					{
						continue;
					}
					isBlank = false;
					break;
				}
				else if (property.PropertyType == typeof(DynamicObject))
				{
					strVal = (propVal == null) ? "" : ((DynamicObject)propVal)["Id"].ToString().Trim();
					if (string.IsNullOrWhiteSpace(strVal))
					{
						continue;
					}
					isBlank = false;
					break;
				}
				else if (property.PropertyType == typeof(int) || property.PropertyType == typeof(long))
				{
					long val = (propVal == null) ? 0 : Convert.ToInt64(propVal);
					if (val > 0)
					{
						isBlank = false;
						break;
					}
					
				}

			}
			return isBlank;
		}
		/// <summary>
		/// Set by SetModelOption; 0 means no model was found or none was looked up.
		/// </summary>
		long productModelId = 0;

		long OrgId = 0; // 当前操作组织ID

		bool isProductMtl = false; // 当前选中的行物料是否为产品

		bool isValidate = true; // 选择的行是否可以进行配置操作
		DynamicObject billData = null; //全单的

		private BaseDataField materialField = null; // 当前物料字段

		private OrgField orgField = null; // 使用组织字段
	}
}
