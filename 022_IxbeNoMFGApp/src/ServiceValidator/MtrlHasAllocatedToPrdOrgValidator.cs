/*
 * Checks that each entry material is usable in the bill's production organization, for bills whose
 * main production organization differs from their production organization. The first pass collects
 * material master IDs from those bills and groups them by production organization. Each group then
 * goes in one call to ICommonService.ValidateMtrlHasAllocated, and the IDs it returns are kept per
 * organization as failures. The second pass revisits the same bills and raises a fatal error for
 * every entry row whose material master ID is among its organization's failures. The ORM_*
 * properties hold the key names that every lookup reads, so changing them retargets the whole
 * check.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
	/// <summary>
	///  当生产组织与主生产组织不一致时，检测分录中物料是否分配给了生产组织
	/// </summary>
	public class MtrlHasAllocatedToPrdOrgValidator : AbstractMfgServiceValidator
	{
		/// <summary>
		/// 主生产组织实体键
		/// </summary>
		string _ormMainOrgId = "StockPrdId";

		/// <summary>
		/// 主生产组织实体键
		/// </summary>
		public string ORM_MainOrgId
		{
			get { return _ormMainOrgId; }
			set { _ormMainOrgId = value; }
		}

		/// <summary>
		/// 主生产组织实体主键
		/// </summary>
		private string ORM_MainOrgId_Id { get { return _ormMainOrgId + "_Id"; } }

		/// <summary>
		/// 生产组织实体键
		/// </summary>
		string _ormPrdOrgId = "PrdOrgId";

		/// <summary>
		/// 生产组织实体键
		/// </summary>
		public string ORM_PrdOrgId
		{
			get { return _ormPrdOrgId; }
			set { _ormPrdOrgId = value; }
		}
		/// <summary>
		/// 生产组织实体主键
		/// </summary>
		private string ORM_PrdOrgId_Id { get { return _ormPrdOrgId + "_Id"; } }

		/// <summary>
		/// 物料实体键
		/// </summary>
		string _ormEntityMaterial = "MaterialId";

		/// <summary>
		/// 物料实体键
		/// </summary>
		public string ORM_MaterialId
		{
			get { return _ormEntityMaterial; }
			set { _ormEntityMaterial = value; }
		}
		/// <summary>
		/// 物料实体主键
		/// </summary>
		private string ORM_MaterialId_Id { get { return _ormEntityMaterial + "_Id"; } }

		/// <summary>
		/// 单据体
		/// </summary>
		string _ormEntityKey = "Entity";
		public string ORM_Entity
		{
			get { return _ormEntityKey; }
			set { _ormEntityKey = value; }
		}

		string _entityKey = "FBillHead";
		public override string EntityKey
		{
			get
			{
				return _entityKey;
			}
			set
			{
				_entityKey = value;
			}
		}

		/// <summary>
		/// Materials are matched by their "msterID" value, not by the row's material ID. Bills
		/// whose main and production organization IDs are equal are skipped in both passes.
		/// </summary>
		public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Kingdee.BOS.Context ctx)
		{
			base.Validate(dataEntities, validateContext, ctx);

			DynamicObject errDataObject = null;
			// Maps each production organization ID to the material master IDs seen on its bills;
			// the list may hold duplicates from several rows or bills.
			var dataObjectMtrlGroupByPrdOrg = new Dictionary<long, List<long>>();

			//按生产组织记录未分配的物料Id
			Dictionary<long, HashSet<long>> errorMtrls = new Dictionary<long, HashSet<long>>();
			// ToList snapshots the filtered bills before the loop; a bill whose two organization
			// IDs read as 0 counts as equal and is skipped.
			foreach (var dataEntity in dataEntities.Where(x => x.DataEntity.GetDynamicObjectItemValue<long>(ORM_MainOrgId_Id, 0) != x.DataEntity.GetDynamicObjectItemValue<long>(ORM_PrdOrgId_Id, 0)).ToList())
			{
				var entityRows = dataEntity.DataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>(ORM_Entity, null);
				// Rows with a material ID of 0 or less are dropped first, so the material object
				// read next belongs to a row that has a material entered.
				var matDatas = entityRows.Where(w => w.GetDynamicObjectItemValue<long>(ORM_MaterialId_Id, 0) > 0).Select(x =>
				{
					var mtrlInfo = x.GetDynamicObjectItemValue<DynamicObject>(ORM_MaterialId, null);
					return mtrlInfo.GetDynamicValue<long>("msterID", 0);
				}).ToList();
				if (matDatas != null && matDatas.Count > 0)
				{
					var prdOrgId = dataEntity.DataEntity.GetDynamicObjectItemValue<long>(ORM_PrdOrgId_Id, 0);
					// Creates the list on the first bill for an organization, so later bills for
					// the same organization append to it.
					if (!dataObjectMtrlGroupByPrdOrg.TryGetValue(prdOrgId, out List<long> tmp))
					{
						tmp = new List<long>();
						dataObjectMtrlGroupByPrdOrg.Add(prdOrgId, tmp);
					}
					dataObjectMtrlGroupByPrdOrg[prdOrgId].AddRange(matDatas);
				}
			}

			dataObjectMtrlGroupByPrdOrg.ToList().ForEach(v =>
			{
				// Example: bill A (org 100) has masters 5 and 7 and bill B (org 100) has 7, so the
				// call gets [5, 7, 7] for key 100; if it returns [7], the rows holding 7 on both
				// bills fail.
				var materialInfo = AppServiceContext.GetMFGService<ICommonService>().ValidateMtrlHasAllocated(ctx, v.Value, v.Key);
				if (materialInfo != null && materialInfo.Count > 0)
				{
					// A HashSet removes duplicate returned IDs and speeds up the per-row Contains
					// test; organizations with an empty or null result get no entry and pass.
					errorMtrls.Add(v.Key, new HashSet<long>(materialInfo));
				}
			});

			foreach (var dataEntity in dataEntities)
			{
				if (dataEntity.DataEntity.GetDynamicObjectItemValue<long>(ORM_MainOrgId_Id, 0) == dataEntity.DataEntity.GetDynamicObjectItemValue<long>(ORM_PrdOrgId_Id, 0))
				{
					continue;
				}

				//获取当前单据体的分录数据，行没有录入物料时跳过
				var entityRows = dataEntity.DataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>(ORM_Entity, null).Where(w => w.GetDynamicObjectItemValue<long>(ORM_MaterialId_Id, 0) > 0).ToList();

				// Re-reading the rows with the same material filter keeps the row set in step with
				// the one that fed the service call.
				HashSet<long> errMtrls = null;
				if (errorMtrls.TryGetValue(dataEntity.DataEntity.GetDynamicObjectItemValue<long>(ORM_PrdOrgId_Id, 0), out errMtrls))
				{
					//筛选出物料列表
					var rows = entityRows.Where(w => errMtrls.Contains(w.GetDynamicObjectItemValue<DynamicObject>(ORM_MaterialId, null).GetDynamicValue<long>("msterID", 0)));
					foreach (var row in rows)
					{
						// The production organization object supplies the name shown in the
						// message; a null organization or material suppresses the error for that
						// row.
						errDataObject = dataEntity.DataEntity.GetDynamicObjectItemValue<DynamicObject>(ORM_PrdOrgId, null);
						if (row.GetDynamicObjectItemValue<DynamicObject>(ORM_MaterialId, null) != null && errDataObject != null)
						{
							var errText = string.Format(ResManager.LoadKDString("第{0}行，物料 {1} 在组织 “{2}” 下不存在或者不是已审核且未禁用的状态！",
										"015064000002273",
										SubSystemType.MFG,
										new object[0])
									, row.GetDynamicObjectItemValue<int>("Seq", 0)
									, (row[ORM_MaterialId] as DynamicObject).GetDynamicObjectItemValue<string>("Number", null)
									, errDataObject.GetDynamicObjectItemValue("Name", (ILocaleValue)null));
							// One fatal error per failing row, tagged with the material key and
							// the bill Id, which is passed as both identifiers.
							validateContext.AddError(dataEntity, new ValidationErrorInfo(
								ORM_MaterialId,
								dataEntity.DataEntity.GetDynamicObjectItemValue<long>("Id", 0).ToString(),
								dataEntity.DataEntityIndex,
								dataEntity.RowIndex,
								dataEntity.DataEntity.GetDynamicObjectItemValue("Id", 0L).ToString(),
								errText,
								ResManager.LoadKDString("物料", "015064000002274", SubSystemType.MFG),
								ErrorLevel.FatalError
								));
						}
					}
				}
			}
		}
	}
}
