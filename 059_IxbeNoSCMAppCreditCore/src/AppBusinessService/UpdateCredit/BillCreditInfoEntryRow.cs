/*
 * Holds one bill entry row for credit updating, with its material, base-unit quantity, amount and
 * source type, and expands the credit object amounts that apply to it into per-row detail records.
 * BuildCreditObjectDetail checks material and material-group objects against the row's material
 * and takes every other object type as it is, appending each result to LstObjectDetail.
 * GetDetailObj and GetDetailObjByEntryId then search that list. The lists start empty and are only
 * appended to, so building twice from the same input leaves duplicate details.
 */
using System;
using System.Collections.Generic;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    public class BillCreditInfoEntryRow
    {
        /// <summary>
        /// 单据体内码
        /// </summary>
        public Int64 EntryId { get; set; }

        /// <summary>
        /// 物料数据包
        /// </summary>
        public DynamicObject Material { get; set; }

        /// <summary>
        /// 基本单位ID
        /// </summary>
        public long BaseUnitID { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseUnitQty { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 源单类型
        /// </summary>
        public string SrcType { get; set; }

        /// <summary>
        /// 是否更新
        /// </summary>
        public Boolean IsForUpdate { get; set; }

        /// <summary>
        /// 是否反向执行
        /// </summary>
        public Boolean IsOppUpdate { get; set; }

        /// <summary>
        /// 动态存储
        /// </summary>
        public DynamicObjectCollection LkTableData { get; set; }

        /// <summary>
        /// 受控对象明细信息
        /// </summary>
        public List<BillCreditInfoEntryRowDetail> LstObjectDetail = new List<BillCreditInfoEntryRowDetail>();

        /// <summary>
        /// 未关联授信单据内容
        /// </summary>
        public List<BillCreditSrcEntry> LstUnRelationSrcDetail = new List<BillCreditSrcEntry>();

        /// <summary>
        /// 源单授信行集合
        /// </summary>
        private List<CreditTrackRow> lstSrcTrackRow = new List<CreditTrackRow>();

        /// <summary>
        /// Each call appends, and nothing is cleared or de-duplicated. Material-type details keep
        /// the customer and set department, salesperson and sales group to 0. Other types set the
        /// customer to 0 and keep department, salesperson and sales group. This split matters for
        /// the department match in GetDetailObj.
        /// </summary>
        public void BuildCreditObjectDetail(List<BillCreditObjectAmount> LstObjectAmount)
        {
            foreach (BillCreditObjectAmount item in LstObjectAmount)
            {
                //如果是物料包  则需要判断当前行是物料还是物料分组
                if (IsEntryMaterialArchivesbject(item))
                {
                    // With no material on the row, material and material-group objects are dropped
                    // without adding a detail, because there is nothing to compare them against.
                    if (!ObjectUtils.IsNullOrEmpty(this.Material))
                    {
                        // 物料内码还是得通过materID来获取
                        var materId = Convert.ToInt64(Material[FormConst.MASTER_ID]);

                        // Example: a row whose material has master ID 100 and group ID 7 takes an
                        // object of type BD_Material with ID 100 or BD_MaterialGroup with ID 7,
                        // and skips any other ID.
                        Int64 fMaterGroupId = Convert.ToInt64(Material["MaterialGroup_Id"]);

                        //物料包  物料类型对象
                        if (StringUtils.EqualsIgnoreCase(item.FObjectType, "BD_Material") && item.FObjectId == materId)
                        {
                            BillCreditInfoEntryRowDetail newDetail = new BillCreditInfoEntryRowDetail(item.FOrgId, item.FCustomerId, 0, item.FCtrlScope,
                            item.FArchiveEntryId, item.FObjectType, item.FObjectId, item.SrcObjectId, 0, 0);
                            LstObjectDetail.Add(newDetail);
                        }

                        // The two checks test different object types, so a single item adds at
                        // most one detail.
                        if (StringUtils.EqualsIgnoreCase(item.FObjectType, "BD_MaterialGroup") && item.FObjectId == fMaterGroupId)
                        {
                            BillCreditInfoEntryRowDetail newDetail = new BillCreditInfoEntryRowDetail(item.FOrgId, item.FCustomerId, 0, item.FCtrlScope,
                            item.FArchiveEntryId, item.FObjectType, item.FObjectId, item.SrcObjectId, 0, 0);
                            LstObjectDetail.Add(newDetail);
                        }
                    }
                }
                else
                {
                    BillCreditInfoEntryRowDetail newDetail = new BillCreditInfoEntryRowDetail(item.FOrgId, 0, item.FDeptId, item.FCtrlScope,
                    item.FArchiveEntryId, item.FObjectType, item.FObjectId, item.SrcObjectId, item.FSalePersonId, item.FSaleGroupId);
                    LstObjectDetail.Add(newDetail);
                }
            }
        }

        /// <summary>
        /// True only for the two material object types, compared case-insensitively; every other
        /// type goes to the non-material branch.
        /// </summary>
        private bool IsEntryMaterialArchivesbject(BillCreditObjectAmount archiveObj)
        {
            if (StringUtils.EqualsIgnoreCase(archiveObj.FObjectType, "BD_Material") || StringUtils.EqualsIgnoreCase(archiveObj.FObjectType, "BD_MaterialGroup"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first detail that matches organization, department, control scope, object
        /// type and object ID, or null if none does; scope and type compare case-insensitively.
        /// Customer is not part of the key, so material details built above match only when deptId
        /// is 0.
        /// </summary>
        internal BillCreditInfoEntryRowDetail GetDetailObj(long orgId, long deptId, string ctrlScope, string objectType, long objectId)
        {
            foreach (BillCreditInfoEntryRowDetail detail in LstObjectDetail)
            {
                if (detail.OrgId == orgId &&
                    detail.DeptId == deptId &&
                    StringUtils.EqualsIgnoreCase(detail.CtrlScope, ctrlScope) &&
                    StringUtils.EqualsIgnoreCase(detail.ObjectType, objectType) &&
                    detail.ObjectId == objectId)
                {
                    return detail;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search by archive entry ID that returns the first match or null; if several
        /// details share an ID, the later ones are never returned.
        /// </summary>
        internal BillCreditInfoEntryRowDetail GetDetailObjByEntryId(Int64 archiveEntryId)
        {
            foreach (BillCreditInfoEntryRowDetail detail in LstObjectDetail)
            {
                if (detail.ArchiveEntryId == archiveEntryId)
                {
                    return detail;
                }
            }
            return null;
        }
    }
}
