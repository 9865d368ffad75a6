/*
 * Builds the business-service metadata that links two source order kinds, handled by the MO and
 * SUB methods, to the CB_PUTINTOCOLLECTION target bill. For each kind, one take meta generates
 * target rows from source rows through a field map and one delete meta removes them. Each public
 * method fills a new meta object with a class name, the target bill id and a description localized
 * for the caller's locale; the take methods also attach their private field list. The delete metas
 * locate targets through FSRCBILLFORMID, FSRCBILLID and FSRCENTRYID, the same target fields the
 * take maps fill from FSourceFormId, FID and FEntryId, so those keys must stay in step across both
 * pairs.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.AppBizService
{
    public static class MFGAppBizServiceUtil
    {
        /// <summary>
        /// 大货生产订单提交操作-生成投入产量归集表自定义服务元数据
        /// </summary>
        public static FormBusinessService CreateMOTakePQCServiceMeta(Context ctx)
        {
            // Each call returns its own instance, so changes one caller makes to the meta do not
            // reach another caller.
            var serviceMeta = new TakeSourceToTargetBusinessServiceMeta();
            serviceMeta.Name = "";
            // The class is named in the .NET type,assembly form; the delete metas name a different
            // class in the same assembly.
            serviceMeta.ClassName = "IxbeNo.FIN.App.Core.AppBusinessService.TakeSourceToTargetBusinessService,IxbeNo.FIN.App.Core";
            serviceMeta.TargetBillId = "CB_PUTINTOCOLLECTION";
            // Only this field list differs between this method and CreateSUBTakePQCServiceMeta.
            serviceMeta.FieldMatchLst = CreateMO2PQCFieldMap(ctx);
            // The resource key and text are shared with the SUB take meta, and the text is
            // resolved for the caller's locale through ctx.UserLocale.LCID.
            serviceMeta.Description = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("表单服务:生成成本领域的投入产量归集单!", "015064000002245", SubSystemType.MFG, new object[0]), ctx.UserLocale.LCID);
            return serviceMeta;
        }

        /// <summary>
        /// 大货生产订单提交操作-生成在制产量归集表自定义服务元数据字段映射
        /// </summary>
        private static List<FieldMatchParam> CreateMO2PQCFieldMap(Context ctx)
        {
            // Each entry copies one source field into one target field, and one source field can
            // feed several targets. For example, FEntryId fills FSRCENTRYID, FPROORDERID (looked
            // up in V_CB_PROORDERTYPE) and FPROORDERENTRYID, while FSeq and FBillNo each fill both
            // a source-reference and an order target. FPROORDERTYPE reads FProductType but carries
            // the default value PO. Unlike the SUB map, this list takes the organization from
            // FPrdOrgId and includes FWORKSHOPID, looked up in BD_Department.
            return new List<FieldMatchParam>() {
                new FieldMatchParam(){TargetField = "FBIZORGID", SourceField = "FPrdOrgId"},
                new FieldMatchParam(){TargetField = "FPROORDERTYPE", SourceField = "FProductType",DefaultValue="PO"},
                new FieldMatchParam(){TargetField = "FPRODUCTID", SourceField = "FMaterialId"},
                new FieldMatchParam(){TargetField = "FDate", SourceField = "FConveyDate"},
                new FieldMatchParam(){TargetField = "FPRODUCTTYPE", SourceField = "FProductType"},
                new FieldMatchParam(){TargetField = "FAUXPROPID", SourceField = "FAuxPropId"},
                new FieldMatchParam(){TargetField = "FBOMID", SourceField = "FBomId"},
                new FieldMatchParam(){TargetField = "FLOTNUMBER", SourceField = "FLot",SourceLookUpFormId="BD_BatchMainFile"},
                new FieldMatchParam(){TargetField = "FSRCBILLFORMID", SourceField = "FSourceFormId"},
                new FieldMatchParam(){TargetField = "FSRCBILLID", SourceField = "FID"},
                new FieldMatchParam(){TargetField = "FSRCENTRYID", SourceField = "FEntryId"},
                new FieldMatchParam(){TargetField = "FSRCSEQ", SourceField = "FSeq"},
                new FieldMatchParam(){TargetField = "FSRCBILLNO", SourceField = "FBillNo"},
                new FieldMatchParam(){TargetField = "FUnitID", SourceField = "FBaseUnitId"},
                new FieldMatchParam(){TargetField = "FQty", SourceField = "FBaseUnitQty"},
                new FieldMatchParam(){TargetField = "FWORKSHOPID", SourceField = "FWorkShopID", SourceLookUpFormId="BD_Department"},
                new FieldMatchParam(){TargetField = "FPROORDERID", SourceField = "FEntryId", SourceLookUpFormId="V_CB_PROORDERTYPE"},
                new FieldMatchParam(){TargetField = "FPROORDERSEQ", SourceField = "FSeq"},
                new FieldMatchParam(){TargetField = "FPROORDERNO", SourceField = "FBillNo"},
                new FieldMatchParam(){TargetField = "FSRCBILLNAME", SourceField = "FSourceFormName"},
                new FieldMatchParam(){TargetField = "FPROORDERENTRYID", SourceField = "FEntryId"},
                new FieldMatchParam(){TargetField = "FROWID", SourceField = "FRowId"},
                new FieldMatchParam(){TargetField = "FPARENTROWID", SourceField = "FParentRowId"},
                new FieldMatchParam(){TargetField = "FMTONO", SourceField = "FMTONO"},
            };
        }

        /// <summary>
        /// 大货生产订单删除操作-删除投入产量归集表自定义服务元数据
        /// </summary>
        public static FormBusinessService CreateMODeletePQCServiceMeta(Context ctx)
        {
            // The three key fields set below are target fields that the take maps write from
            // FSourceFormId, FID and FEntryId, so the delete keys line up with what a take
            // produced. Renaming one side without the other breaks that match.
            var serviceMeta = new DeleteTargetBySourceBusinessServiceMeta();
            serviceMeta.Name = "";
            serviceMeta.ClassName = "IxbeNo.FIN.App.Core.AppBusinessService.DeleteTargetBySourceBusinessService,IxbeNo.FIN.App.Core";
            serviceMeta.TargetBillId = "CB_PUTINTOCOLLECTION";
            serviceMeta.FormFieldKey = "FSRCBILLFORMID";
            serviceMeta.PkFieldKey = "FSRCBILLID";
            serviceMeta.EntryPkFieldKey = "FSRCENTRYID";
            serviceMeta.Description = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("表单服务:删除本单关联的投入产量归集单!", "015064000002246", SubSystemType.MFG, new object[0]), ctx.UserLocale.LCID);
            return serviceMeta;
        }

        /// <summary>
        /// 委外加工订单提交操作-生成投入产量归集表自定义服务元数据
        /// </summary>
        public static FormBusinessService CreateSUBTakePQCServiceMeta(Context ctx)
        {
            var serviceMeta = new TakeSourceToTargetBusinessServiceMeta();
            serviceMeta.Name = "";
            serviceMeta.ClassName = "IxbeNo.FIN.App.Core.AppBusinessService.TakeSourceToTargetBusinessService,IxbeNo.FIN.App.Core";
            serviceMeta.TargetBillId = "CB_PUTINTOCOLLECTION";
            // Uses the same target bill and class as the MO take meta; only the field list passed
            // here differs.
            serviceMeta.FieldMatchLst = CreateSUB2PQCFieldMap(ctx);
            serviceMeta.Description = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("表单服务:生成成本领域的投入产量归集单!", "015064000002245", SubSystemType.MFG, new object[0]), ctx.UserLocale.LCID);
            return serviceMeta;
        }

        /// <summary>
        /// 委外加工订单提交操作-生成在制产量归集表自定义服务元数据字段映射
        /// </summary>
        private static List<FieldMatchParam> CreateSUB2PQCFieldMap(Context ctx)
        {
            // Mirrors the MO map with a few differences: the organization comes from FSubOrgId,
            // the auxiliary property is read from FAuxPropID, and FPROORDERTYPE carries the
            // default OUTSRC. FSRCBILLNAME also sits earlier in the list, and there is no
            // FWORKSHOPID entry.
            return new List<FieldMatchParam>() {
                new FieldMatchParam(){TargetField = "FBIZORGID", SourceField = "FSubOrgId"},
                new FieldMatchParam(){TargetField = "FPROORDERTYPE", SourceField = "FProductType",DefaultValue="OUTSRC"},
                new FieldMatchParam(){TargetField = "FPRODUCTID", SourceField = "FMaterialId"},
                new FieldMatchParam(){TargetField = "FDate", SourceField = "FConveyDate"},
                new FieldMatchParam(){TargetField = "FPRODUCTTYPE", SourceField = "FProductType"},
                new FieldMatchParam(){TargetField = "FAUXPROPID", SourceField = "FAuxPropID"},
                new FieldMatchParam(){TargetField = "FBOMID", SourceField = "FBomId"},
                new FieldMatchParam(){TargetField = "FLOTNUMBER", SourceField = "FLot",SourceLookUpFormId="BD_BatchMainFile"},
                new FieldMatchParam(){TargetField = "FSRCBILLFORMID", SourceField = "FSourceFormId"},
                new FieldMatchParam(){TargetField = "FSRCBILLNAME", SourceField = "FSourceFormName"},
                new FieldMatchParam(){TargetField = "FSRCBILLID", SourceField = "FID"},
                new FieldMatchParam(){TargetField = "FSRCENTRYID", SourceField = "FEntryId"},
                new FieldMatchParam(){TargetField = "FSRCSEQ", SourceField = "FSeq"},
                new FieldMatchParam(){TargetField = "FSRCBILLNO", SourceField = "FBillNo"},
                new FieldMatchParam(){TargetField = "FUnitID", SourceField = "FBaseUnitId"},
                new FieldMatchParam(){TargetField = "FQty", SourceField = "FBaseUnitQty"},
                new FieldMatchParam(){TargetField = "FPROORDERID", SourceField = "FEntryId", SourceLookUpFormId="V_CB_PROORDERTYPE"},
                new FieldMatchParam(){TargetField = "FPROORDERSEQ", SourceField = "FSeq"},
                new FieldMatchParam(){TargetField = "FPROORDERNO", SourceField = "FBillNo"},
                new FieldMatchParam(){TargetField = "FPROORDERENTRYID", SourceField = "FEntryId"},
                new FieldMatchParam(){TargetField = "FROWID", SourceField = "FRowId"},
                new FieldMatchParam(){TargetField = "FPARENTROWID", SourceField = "FParentRowId"},
                new FieldMatchParam(){TargetField = "FMTONO", SourceField = "FMTONO"},
            };
        }

        /// <summary>
        /// 委外加工订单删除操作-删除投入产量归集表自定义服务元数据
        /// </summary>
        public static FormBusinessService CreateSUBDeletePQCServiceMeta(Context ctx)
        {
            // Identical to the MO delete meta, including the shared resource key, so both order
            // kinds remove targets by the same three key fields.
            var serviceMeta = new DeleteTargetBySourceBusinessServiceMeta();
            serviceMeta.Name = "";
            serviceMeta.ClassName = "IxbeNo.FIN.App.Core.AppBusinessService.DeleteTargetBySourceBusinessService,IxbeNo.FIN.App.Core";
            serviceMeta.TargetBillId = "CB_PUTINTOCOLLECTION";
            serviceMeta.FormFieldKey = "FSRCBILLFORMID";
            serviceMeta.PkFieldKey = "FSRCBILLID";
            serviceMeta.EntryPkFieldKey = "FSRCENTRYID";
            serviceMeta.Description = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("表单服务:删除本单关联的投入产量归集单!", "015064000002246", SubSystemType.MFG, new object[0]), ctx.UserLocale.LCID);
            return serviceMeta;
        }
    }
}
