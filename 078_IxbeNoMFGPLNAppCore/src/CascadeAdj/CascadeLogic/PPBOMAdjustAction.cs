/*
 * Picks, from cascaded adjustment rows, those whose source production BOM is audited and whose
 * order type has the per-BOM change setting on, and turns them into production BOM change bills.
 * GetBillAdjustRow splits the rows in two: modified rows return to the caller, and added rows wait
 * in lstAddAdjRow. EditChangeBillData writes new ratios and recomputed quantities onto matching
 * change-bill entries and appends one extra bill holding the added rows. RecordRelation then
 * writes the saved bill and entry ids back onto the adjustment rows. The added rows get their real
 * BOM entry ids first, read from the change table after save.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PRD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
	/// <summary>
	/// 变更生产BOM联动
	/// </summary>
	public class PPBOMAdjustAction :AbstractCascadeToChange
	{
		/// <summary>
		/// Added-type adjustment rows held back by GetBillAdjustRow; CreateAddNewChangeBill turns
		/// them into entries of a separate change bill, and RecordRelation merges them back in.
		/// </summary>
		private List<DynamicObject> lstAddAdjRow = new List<DynamicObject>();

		/// <summary>
		/// Maps each added adjustment row to the change-bill entry built for it; after save, the
		/// entry's Id is used to look up the real production BOM entry.
		/// </summary>
		private Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

		/// <summary>
		/// Fixes the target form to "PRD_PPBOM"; the change form id comes from the caller.
		/// </summary>
		public PPBOMAdjustAction( Context ctx, string changeBillFormId ) : base( ctx, "PRD_PPBOM", changeBillFormId ) { }

		protected override string TargetDefaultBillType => "6a4321986af642c895449a7671e4d10f";

		#region 重写基类行

		/// <summary>
		/// 1) 通过调整单源头关联获取源头生产BOM，只保留启用生产BOM单独变更且已审核的数据
		/// 2) 新增行单独存储，在结束时处理
		/// </summary>
		/// <param name="adjEntryData"></param>
		/// <returns></returns>
		public override List<DynamicObject> GetBillAdjustRow( IEnumerable<DynamicObject> adjEntryData )
		{
			var lstAjdRows = new List<DynamicObject>();
			// The base filter runs first; when it leaves nothing, an empty list returns before any
			// bills are loaded.
			adjEntryData = base.GetBillAdjustRow( adjEntryData );
			if ( adjEntryData.IsEmpty() ) return lstAjdRows;
			// Distinct ids, so each source bill loads once even when several rows share it.
			var lstRelationInterId = adjEntryData.Select( p => p.GetDynamicValue<long>( "ARelationInterId" ) )
				.Distinct().ToList();
			// The load reads only the order type and document status fields, which are all the
			// checks below need.
			var metaData = GetFormMetadataByFormId( BillFormId ).BusinessInfo
				.GetSubBusinessInfo( new List<string> { "FMOType", "FDocumentStatus" } );
			var srcBillDataArr= AppServiceContext.ViewService.Load( _context, lstRelationInterId.Select( p => ( object )p ).ToArray(), metaData.GetDynamicObjectType() );
			var dicSrcBill= srcBillDataArr.ToDictionary( p => Convert.ToInt64( p[ "Id" ] ) );
			foreach ( var row in adjEntryData )
			{
				var relationInterId = row.GetDynamicValue<long>( "ARelationInterId" );
				// The indexer throws when a relation id has no loaded bill.
				var dySrcBill = dicSrcBill[ relationInterId ];
				var string_MOType_Id = dySrcBill.GetDynamicValue<string>( "MOType_Id" );
				// The bill type parameter is loaded once per row; its IsUsePPBOMCH value is
				// compared as the string "True".
				var dyMoTypeSetting = AppServiceContext.BusinessDataService.LoadBillTypePara( _context, "MoBillTypeParaSetting", string_MOType_Id, true );
				if ( !dyMoTypeSetting[ "IsUsePPBOMCH" ].ToString().Equals( "True" ) ) continue;
				if ( !dySrcBill.GetDynamicValue<string>( "DocumentStatus" ).EqualsIgnoreCase( "C" ) ) continue;//只联动变更已审核生产bom的子表
				var string_AdjType = row.GetDynamicValue<string>( "AdjType" );
				// Rows of type "A" go to the field, not to the returned list, so the base push
				// only sees rows that already have a BOM entry.
				if ( string_AdjType.EqualsIgnoreCase( "A" ) ) //新增行 无法直接生产变更单，存储起来 在结束时处理
				{
					lstAddAdjRow.Add( row );
				}
				else
				{
					lstAjdRows.Add( row );
				}
			}
			return lstAjdRows;
		}

		/// <summary>
		/// The same entity key is used when new rows are added in AddNewEntryToChangeBill.
		/// </summary>
		public override string GetPushPrimaryEntityKey() => "FEntity";
		#region 变更单结果处理方式
		public override void EditChangeBillData( List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData )
		{
			if ( lstChangeBillData.IsEmpty() ) return;
			var iPPBOMCalQtyService = AppServiceContext.GetService<IPPBOMCalQtyService>();
			// The key is "relationInterId_relationEntryId", the same shape as the
			// PPBOMId_PPBOMEntryId key built at 87. ToDictionary throws if two adjustment rows
			// point at the same BOM entry.
			var dic_SrcInfo_AdjRow = lstAjdRows.ToDictionary( p=> p.GetDynamicValue<string>( "ARelationInterId" ) + "_" + p.GetDynamicValue<string>( "ARelationEntryId" ) );
			var lstChangeRow = new List<DynamicObject>();
			foreach ( var dyChangeBill in lstChangeBillData )
			{
				var PPBomEntries = dyChangeBill[ "PPBomEntry" ] as DynamicObjectCollection;
				foreach ( var changeentryrow in PPBomEntries )
				{
					var changeType = changeentryrow.GetDynamicValue<string>( "ChangeType" );
					if ( changeType.EqualsIgnoreCase( "2" ) || changeType.EqualsIgnoreCase( "1" ) ) continue;//不处理新增行和删除行
					var keyFormat = "{0}_{1}";
					var stringKey = string.Format( keyFormat, changeentryrow.GetDynamicValue<string>( "PPBOMId" ), changeentryrow.GetDynamicValue<string>( "PPBOMEntryId" ) );
					DynamicObject dyAjdRow = null;
					// Entries with no matching adjustment row are left as pushed.
					if ( !dic_SrcInfo_AdjRow.TryGetValue( stringKey, out dyAjdRow ) ) continue;
					lstChangeRow.Add( changeentryrow );
					// The ratio fields are overwritten before the quantity calls below; those
					// calls get the whole bill plus this row's index, so they read the new
					// numerator and denominator.
					changeentryrow[ "BaseNumerator" ] = dyAjdRow.GetDynamicValue<decimal>( "BaseNumerator" );
					changeentryrow[ "Numerator" ] = dyAjdRow.GetDynamicValue<decimal>( "Numerator" );
					changeentryrow[ "BaseDenominator" ] = dyAjdRow.GetDynamicValue<decimal>( "Basedenominator" );
					changeentryrow[ "Denominator" ] = dyAjdRow.GetDynamicValue<decimal>( "Denominator" );
					//计算标准需求数量
					changeentryrow[ "StdQty" ] = iPPBOMCalQtyService.CalStdQty( _context, dyChangeBill, PPBomEntries.IndexOf( changeentryrow ) );
					// Picked quantity is only recalculated for material type 2; ConvertUnitQty
					// applies the same condition to BasePickedQty.
					var materialType = changeentryrow.GetDynamicValue<int>( "MaterialType", 0 );
					if ( materialType == 2 )//原物料为标准件时-标准
					{
						changeentryrow[ "PickedQty" ] = iPPBOMCalQtyService.CalPickedQty( _context, dyChangeBill, PPBomEntries.IndexOf( changeentryrow ) );
					}
					//计算需求数量
					changeentryrow[ "NeedQty" ] = iPPBOMCalQtyService.CalNeedQty( _context, dyChangeBill, PPBomEntries.IndexOf( changeentryrow ) );
					//计算应发数量
					changeentryrow[ "MustQty" ] = iPPBOMCalQtyService.CalMustQty( _context, dyChangeBill, PPBomEntries.IndexOf( changeentryrow ) );
					//计算消耗数量
					changeentryrow[ "ConsumeQty" ] = iPPBOMCalQtyService.CalConsumeQty( _context, dyChangeBill, PPBomEntries.IndexOf( changeentryrow ) );
					//计算在制数量
					changeentryrow[ "WipQty" ] = iPPBOMCalQtyService.CalWipQty( _context, dyChangeBill, PPBomEntries.IndexOf( changeentryrow ) );
				}
			}
			//计算单位换算数量
			if ( !lstChangeRow.IsEmpty() )
			{
				// Runs once after every bill has been filled, so one unit-rate lookup covers all
				// changed rows.
				ConvertUnitQty( lstChangeRow );
			}
			//生成一个变更单记录生产BOM的新增数据
			if ( !lstAddAdjRow.IsEmpty() )
			{
				// The extra bill is added to the caller's collection, so it is saved with the
				// pushed bills. This relies on the collection being a List.
				var dyChangeBill = CreateAddNewChangeBill();        //创建变更单对象
				( lstChangeBillData as List<DynamicObject> ).Add( dyChangeBill );
			}
		}

		/// <summary>
		/// When nothing was pushed, the added rows still need a change bill; it is built, saved and
		/// audited here, then linked back.
		/// </summary>
		public override void ProcessNoPushDataBeforeReturn( IOperationResult operationResult )
		{
			base.ProcessNoPushDataBeforeReturn( operationResult );
			if ( lstAddAdjRow.IsEmpty() ) return;

			//生成一个变更单记录生产BOM的新增数据
			var dyChangeBill = CreateAddNewChangeBill();
			SaveAndAutditChangeBill( new List<DynamicObject> { dyChangeBill }, operationResult );
			//回填新增的生产BOM行关联信息
			RecordRelation( lstAddAdjRow, operationResult );
		}

		/// <summary>
		/// Builds a new change bill through a form view. The bill type is set to
		/// TargetDefaultBillType, and FFormId is set to the change form. As a side effect, this
		/// fills dicAddRowMapp.
		/// </summary>
		private DynamicObject CreateAddNewChangeBill()
		{
			var formMeta = AppServiceContext.MetadataService.Load( _context, ChangeBillFormdId , true ) as FormMetadata;
			var editView = MFGBaseDataHelperUtil.CreateBillAddNewView( _context, formMeta );
			editView.Model.CreateNewData();
			editView.Model.SetValue( "FBillType", TargetDefaultBillType );
			editView.Model.DataObject[ "FFormId" ] = ChangeBillFormdId;
			//遍历变更数据
			AddNewEntryToChangeBill( editView, lstAddAdjRow );

			var dyChangeBill = editView.Model.DataObject; //创建变更单对象
			return dyChangeBill;
		}

		private void AddNewEntryToChangeBill( IDynamicFormView editView, List<DynamicObject> addAdjRows )
		{
			var entryCollection = editView.Model.DataObject[ "PPBomEntry" ] as DynamicObjectCollection;
			foreach ( var ajdrow in addAdjRows )
			{
				var relationInterId = ajdrow.GetDynamicValue<long>( "ARelationInterId" );
				// The key joins the source form id, source bill id and cascade row id; rows with
				// no entry in AddPPBomDataRowDic are skipped and get no change entry.
				var key = string.Format( keyFormat, ajdrow.GetDynamicValue<string>( "ARelationFormId_Id" ), relationInterId, ajdrow.GetDynamicValue<string>( "CascadeRowID" ) );
				DynamicObject ppbomDataRow = null;
				if ( !AddPPBomDataRowDic.TryGetValue( key, out ppbomDataRow ) ) continue;
				editView.Model.CreateNewEntryRow( "FEntity" );
				// CreateNewEntryRow appends, so the new row sits at Count - 1.
				var newRowIndex = entryCollection.Count - 1;
				var newPPBomEntryRow = entryCollection[ newRowIndex ];
				// Material and BOM number are set through the model with the row index; the other
				// fields are copied directly in MapPPBomEntryField.
				editView.Model.SetValue( "FMaterialID2", ppbomDataRow.GetDynamicValue<long>("MaterialID_Id"), newRowIndex );
				editView.Model.SetValue( "FPPBOMNo", ppbomDataRow.GetDynamicValue<string>("PPBomBillno"), newRowIndex );
				MapPPBomEntryField( newPPBomEntryRow, ppbomDataRow );
				dicAddRowMapp[ajdrow] = newPPBomEntryRow;
			}
		}

		/// <summary>
		/// 字段赋值
		/// </summary>
		/// <param name="newPPBomEntryRow">生成变更单新增行，新增行对应的生产BOM字段对象</param>
		/// <param name="ppbomAjustRow">联动获取的生产BOM行</param>
		private void MapPPBomEntryField( DynamicObject newPPBomEntryRow, DynamicObject ppbomAjustRow )
		{
			// Each new entry gets a fresh GUID row id.
			newPPBomEntryRow[ "RowId" ] = Guid.NewGuid().ToString();
			newPPBomEntryRow[ "RowExpandType" ] = 16;//行扩展类型，源头单据新增行
			newPPBomEntryRow[ "ParentRowId" ] = string.Empty;//父项行扩展行Id 联动对象中的父子行没有关系可以不用

			newPPBomEntryRow[ "MaterialID_Id" ] = ppbomAjustRow[ "MaterialID_Id" ];
			newPPBomEntryRow[ "MaterialType" ] = ppbomAjustRow[ "MaterialType" ];
			newPPBomEntryRow[ "UseRate" ] = ppbomAjustRow[ "UseRate" ];
			newPPBomEntryRow[ "Numerator" ] = ppbomAjustRow[ "Numerator" ];
			newPPBomEntryRow[ "BaseNumerator" ] = ppbomAjustRow[ "BaseNumerator" ];
			newPPBomEntryRow[ "Denominator" ] = ppbomAjustRow[ "Denominator" ];
			newPPBomEntryRow[ "BaseDenominator" ] = ppbomAjustRow[ "BaseDenominator" ];
			newPPBomEntryRow[ "StdQty" ] = ppbomAjustRow[ "StdQty" ];
			newPPBomEntryRow[ "BaseStdQty" ] = ppbomAjustRow[ "BaseStdQty" ];
			newPPBomEntryRow[ "MustQty" ] = ppbomAjustRow[ "MustQty" ];
			newPPBomEntryRow[ "BaseMustQty" ] = ppbomAjustRow[ "BaseMustQty" ];
			newPPBomEntryRow[ "UnitID_Id" ] = ppbomAjustRow[ "UnitID_Id" ];
			newPPBomEntryRow[ "BaseUnitID_Id" ] = ppbomAjustRow[ "BaseUnitID_Id" ];
			newPPBomEntryRow[ "FixScrapQty" ] = ppbomAjustRow["FixScrapQty"];
			newPPBomEntryRow[ "BaseFixScrapQTY" ] = ppbomAjustRow["BaseFixScrapQTY"];
			newPPBomEntryRow[ "ScrapRate" ] = ppbomAjustRow["ScrapRate"];
			newPPBomEntryRow[ "ChildSupplyOrgId_Id" ] = ppbomAjustRow["ChildSupplyOrgId_Id"];
			newPPBomEntryRow[ "BOMID_Id" ] = ppbomAjustRow["BOMID_Id"];
			newPPBomEntryRow[ "MTONO" ] = ppbomAjustRow["MTONO"];
			newPPBomEntryRow[ "AuxPropID_Id" ] = ppbomAjustRow["AuxPropID_Id"];
			newPPBomEntryRow[ "DosageType" ] = ppbomAjustRow["DosageType"];
			newPPBomEntryRow[ "OwnerTypeId" ] = ppbomAjustRow["OwnerTypeId"];
			newPPBomEntryRow[ "OwnerID_Id" ] = ppbomAjustRow["OwnerID_Id"];
			newPPBomEntryRow[ "Lot_Id" ] = ppbomAjustRow["Lot_Id"];
			newPPBomEntryRow[ "SupplyOrg_Id" ] = ppbomAjustRow["SupplyOrg_Id"];
			newPPBomEntryRow[ "StockID_Id" ] = ppbomAjustRow["StockID_Id"];
			newPPBomEntryRow[ "StockLocID_Id" ] = ppbomAjustRow["StockLocID_Id"];
			newPPBomEntryRow[ "SrcTransOrgId_Id" ] = ppbomAjustRow["SrcTransOrgId_Id"];
			newPPBomEntryRow[ "SrcTransStockId_Id" ] = ppbomAjustRow["SrcTransStockId_Id"];
			newPPBomEntryRow[ "SrcTransStockLocId_Id" ] = ppbomAjustRow["SrcTransStockLocId_Id"];
			newPPBomEntryRow[ "IssueType" ] = ppbomAjustRow["IssueType"];
			newPPBomEntryRow[ "BackFlushType" ] = ppbomAjustRow["BackFlushType"];
			newPPBomEntryRow[ "OverControlMode" ] = ppbomAjustRow["OverControlMode"];
			newPPBomEntryRow[ "IsGetScrapd" ] = ppbomAjustRow["IsGetScrapd"];
			newPPBomEntryRow[ "IsKeyComponent" ] = ppbomAjustRow["IsKeyComponent"];
			newPPBomEntryRow[ "NeedDate" ] = ppbomAjustRow["NeedDate"];
			newPPBomEntryRow[ "IsMrpRun" ] = ppbomAjustRow["IsMrpRun"];
			newPPBomEntryRow[ "ReserveType" ] = ppbomAjustRow["ReserveType"];
			newPPBomEntryRow[ "TimeUnit" ] = ppbomAjustRow["TimeUnit"];
			newPPBomEntryRow[ "OffsetTime" ] = ppbomAjustRow["OffsetTime"];
			//计算逻辑
			if ( newPPBomEntryRow.GetDynamicValue<bool>( "IsGetScrapd" ) )
			{
				newPPBomEntryRow[ "NeedQty" ] = ppbomAjustRow[ "MustQty" ];
				newPPBomEntryRow[ "BaseNeedQty" ] = ppbomAjustRow[ "BaseMustQty" ];
			}
			else
			{
				newPPBomEntryRow[ "NeedQty" ] = ppbomAjustRow[ "StdQty" ];
				newPPBomEntryRow[ "BaseNeedQty" ] = ppbomAjustRow[ "BaseStdQty" ];
			}
			// The unpicked quantity starts equal to the need quantity just chosen.
			newPPBomEntryRow[ "NoPickedQty" ] = newPPBomEntryRow[ "NeedQty" ];
			newPPBomEntryRow[ "BaseNoPickedQty" ] = newPPBomEntryRow[ "BaseNeedQty" ];
		}

		public override void RecordRelation( List<DynamicObject> lstAjdRows, IOperationResult operationResult )
		{
			// Nothing is linked when saving reported validation errors or returned no bills.
			if ( !operationResult.ValidationErrors.IsEmpty() || operationResult.SuccessDataEnity.IsEmpty() )
			{
				return;
			}
			//回填新增的生产BOM行的关联信息
			WriteBackAddPPbomEntryInfo();
			//合并所有的联动结果行
			var all_ajd_rows = lstAjdRows;
			// all_ajd_rows is the caller's list, so AddRange also grows that list.
			if ( !lstAddAdjRow.IsEmpty() && !all_ajd_rows.Equals(lstAddAdjRow)) all_ajd_rows.AddRange( lstAddAdjRow );
			var dic_SrcInfo_AdjRow = all_ajd_rows.ToDictionary( p => p.GetDynamicValue<string>( "ARelationInterId" ) + "_" + p.GetDynamicValue<string>( "ARelationEntryId" ) );
			foreach ( var dyChangeBill in operationResult.SuccessDataEnity )
			{
				var PPBomEntries = dyChangeBill[ "PPBomEntry" ] as DynamicObjectCollection;
				foreach ( var changeentryrow in PPBomEntries )
				{
					var keyFormat = "{0}_{1}";
					var stringKey = string.Format( keyFormat, changeentryrow.GetDynamicValue<string>( "PPBOMId" ), changeentryrow.GetDynamicValue<string>( "PPBOMEntryId" ) );
					DynamicObject dyAjdRow = null;
					if ( !dic_SrcInfo_AdjRow.TryGetValue( stringKey, out dyAjdRow ) ) continue;
					// AdjBillInfo reads "BillNo/Seq", for example "CB001/3" for entry 3 of bill
					// CB001.
					dyAjdRow[ "AdjBillInfo" ] = dyChangeBill.GetDynamicValue<string>("BillNo")+ "/" + changeentryrow.GetDynamicValue<string>("Seq");
					dyAjdRow[ "ChangeFormId_Id" ] = ChangeBillFormdId;
					dyAjdRow[ "ChangeBillId" ] = dyChangeBill[ "Id" ];
					dyAjdRow[ "ChangeEntryId" ] = changeentryrow[ "Id" ];
				}
			}
		}
		
		/// <summary>
		/// 回填新增的生产BOM行的关联信息
		/// </summary>
		private void WriteBackAddPPbomEntryInfo()
		{
			if ( dicAddRowMapp.IsEmpty() )
			{
				return;
			}
			// The change entries already carry their saved Id values at this point; the database
			// supplies the BOM entry each one created.
			var dic_changeentryid_ppbomentryId= GetChangeEntryIdToPPBomEntryIdMap( dicAddRowMapp.Values.ToList() );
			foreach ( var item in dicAddRowMapp )
			{
				var changeRowId = Convert.ToInt64( item.Value[ "Id" ] );
				Tuple<long, long> dyPPBomEntryId = null;
				if ( !dic_changeentryid_ppbomentryId.TryGetValue( changeRowId, out dyPPBomEntryId ) ) continue;

				item.Key[ "ARelationEntryId" ] = dyPPBomEntryId.Item1;
				item.Key[ "ARelationEntrySeq" ] = dyPPBomEntryId.Item2;
				// The entry's Parent is the change bill header; its BillNo and Id are recorded.
				var dyChangeBill = ( item.Value as DynamicObject ).Parent as DynamicObject;
				item.Key[ "AdjBillInfo" ] = dyChangeBill.GetDynamicValue<string>( "BillNo" ) + "/" + item.Value.GetDynamicValue<string>( "Seq" );
				item.Key[ "ChangeFormId_Id" ] = ChangeBillFormdId;
				item.Key[ "ChangeBillId" ] = dyChangeBill[ "Id" ];
				item.Key[ "ChangeEntryId" ] = item.Value[ "Id" ];
			}

		}

		/// <summary>
		/// Returns change entry id mapped to (production BOM entry id, entry seq), read from
		/// t_prd_ppbomchangeENTRY_C.
		/// </summary>
		private Dictionary<long, Tuple<long,long>> GetChangeEntryIdToPPBomEntryIdMap( List<DynamicObject> changeEntryData )
		{
			var dic_changeentryId_ppbomentryId = new Dictionary<long, Tuple<long, long>>();
			// The early return means the IN list is never empty.
			if ( changeEntryData.IsEmpty() ) return dic_changeentryId_ppbomentryId;
			// The ids are converted to long before joining, so the IN list holds only numbers.
			var string_changeEntryId = string.Join( ",", changeEntryData.Select( p => Convert.ToInt64( p[ "Id" ] ) ) );
			var sql = string.Format( " select FENTRYID,FPPBOMENTRYID,FPPBOMENTRYSEQ from t_prd_ppbomchangeENTRY_C where FENTRYID IN ({0}) ", string_changeEntryId );
			using ( IDataReader reader = AppServiceContext.DbUtils.ExecuteReader( _context, sql ) )
			{
				while ( reader.Read() )
				{
					var changeEntryId = Convert.ToInt64( reader[ 0 ] );
					var ppbomEntryId = Convert.ToInt64( reader[ 1 ] );
					var ppbomEntryseq = Convert.ToInt64( reader[ 2 ] );
					//根据变更BOMentryId找到对应的真实BOMEntryId
					dic_changeentryId_ppbomentryId[ changeEntryId ] = new Tuple<long, long>( ppbomEntryId, ppbomEntryseq );
				}


			}
			return dic_changeentryId_ppbomentryId;
		}
		#endregion

		#region 单位计算上边的生产bom的单位换算因数

		/// <summary>
		/// 从变更单中计算基本单位的实际需求数量，发料数量，应发数量，消耗数量以及在制数量
		/// </summary>
		/// <param name="lstChangeRow"></param>
		public void ConvertUnitQty( List<DynamicObject> lstChangeRow )
		{
			if ( lstChangeRow.IsEmpty() ) return;
			//计算单位换算关系
			var dicChangeUnitRate = GetUnitRate( lstChangeRow );

			//启用的 单位和基本单位的换算关系数量（将计算出来的基本单位数量放到对应的基本单位字段上）
			string keyFormat = "{0}_{1}_{2}";
			foreach ( var changeEntryRow in lstChangeRow )
			{
				// The key uses the material's msterID plus unit and base unit, in the same format
				// as GetUnitKey. The indexer throws if the rate service returned no rate for a
				// key.
				var dyMaterial = changeEntryRow.GetDynamicValue<DynamicObject>( "MaterialID" );
				var materialId = dyMaterial.GetDynamicValue<long>( "msterID" );
				var key = string.Format( keyFormat,  materialId,
					changeEntryRow.GetDynamicValue<long>( "UnitID_Id" ), changeEntryRow.GetDynamicValue<long>( "BaseUnitID_Id" ) );
				var currUnitRate = dicChangeUnitRate[key];
				#region 转换单位
				// Each base-unit quantity is the row's unit quantity converted by the same rate.
				changeEntryRow[ "BaseStdQty" ] = currUnitRate.ConvertQty( changeEntryRow.GetDynamicValue<decimal>( "StdQty" ), "" );
				var materialType = changeEntryRow.GetDynamicValue<int>( "MaterialType", 0 );
				if ( materialType == 2 )//原物料为标准件时-标准
				{
					changeEntryRow[ "BasePickedQty" ] = currUnitRate.ConvertQty( changeEntryRow.GetDynamicValue<decimal>( "PickedQty" ), "" );
				}
				changeEntryRow[ "BaseNeedQty" ] = currUnitRate.ConvertQty( changeEntryRow.GetDynamicValue<decimal>( "NeedQty" ), "" );
				changeEntryRow[ "BaseMustQty" ] = currUnitRate.ConvertQty( changeEntryRow.GetDynamicValue<decimal>( "MustQty" ), "" );
				changeEntryRow[ "BaseConsumeQty" ] = currUnitRate.ConvertQty( changeEntryRow.GetDynamicValue<decimal>( "ConsumeQty" ), "" );
				changeEntryRow[ "BaseWipQty" ] = currUnitRate.ConvertQty( changeEntryRow.GetDynamicValue<decimal>( "WipQty" ), "" );
				#endregion
			}
		}

		/// <summary>
		/// 获取变更单行的单位换算关系
		/// </summary>
		/// <param name="lstChangeEntryData">变更单分录数据包</param>
		/// <returns>返回物料、单位、基本单位组合对应的换算关系</returns>
		public Dictionary<string, UnitConvert> GetUnitRate( IEnumerable<DynamicObject> lstChangeEntryData )
		{
			// Keys are gathered without duplicates across all rows, then resolved in one
			// GetUnitConvertRates call.
			var dicUnitRatioIgnoreStatus = new Dictionary<string, UnitConvert>();
			if ( lstChangeEntryData.IsEmpty() ) return dicUnitRatioIgnoreStatus;

			var lstUnitKey = new List<string>();         //存储要查询的物料、单位、基本单位组合
			var lstUnitKeyByRow = new List<string>();        //行记录单位换算记录
			foreach ( var changeEntrydata in lstChangeEntryData )
			{
				lstUnitKeyByRow = GetUnitKey( changeEntrydata );
				foreach ( var key in lstUnitKeyByRow )
				{
					if ( !lstUnitKey.Contains( key ) ) lstUnitKey.Add( key );
				}
			}
			dicUnitRatioIgnoreStatus = AppServiceContext.CommonService.GetUnitConvertRates( _context, lstUnitKey );
			return dicUnitRatioIgnoreStatus;
		}


		/// <summary>
		///  单位换算记录 key拼接
		/// </summary>
		/// <param name="changeEntryRow"></param>
		/// <returns></returns>
		private List<string> GetUnitKey( DynamicObject changeEntryRow )
		{
			// Each row yields exactly one key: "materialMsterId_unitId_baseUnitId", for example
			// "1001_10_20".
			var keyFormat = "{0}_{1}_{2}";
			var lstStringKey = new List<string>();
			//获取物料
			var ppbomMaterial = changeEntryRow.GetDynamicValue<DynamicObject>( "MaterialID" );
			var materialId = ppbomMaterial.GetDynamicValue<long>( "msterID" );
			var stringKey = string.Format( keyFormat, materialId,
				changeEntryRow.GetDynamicValue<long>( "UnitID_Id" ), changeEntryRow.GetDynamicValue<long>( "BaseUnitID_Id" ) );
			lstStringKey.Add( stringKey );
			return lstStringKey;
		}
		#endregion 
		#endregion
	}
}
