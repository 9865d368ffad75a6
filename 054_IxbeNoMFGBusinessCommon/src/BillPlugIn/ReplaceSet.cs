/*
 * Keeps replacement data for BOM rows and works out which source rows are no longer referenced
 * after a replacement. The constructor splits the source rows by whether ParentRowId is blank.
 * Setting ReplaceObject fills the destination rows from its EntityMainItems and Entity collections
 * and reads its policy and type. Compare needs both the source and destination lists set first.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;



namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    /// <summary>
    /// 替代数据
    /// </summary>
    public class ReplaceSet
    {
        /// <summary>
        /// 要替换的数据
        /// </summary>
        public List<DynamicObject> BOMChItems;
        ///// <summary>
        ///// 主表行
        ///// </summary>
        public List<DynamicObject> SrcMainRows;
        /// <summary>
        /// Destination main rows point back to source main rows through their BOMRowId value.
        /// </summary>
        public List<DynamicObject> DstMainRows;
        ///// <summary>
        ///// 子表行
        ///// </summary>
        public List<DynamicObject> SrcSubRows;
        /// <summary>
        /// Destination sub rows point back to source sub rows through their SubBOMRowId value.
        /// </summary>
        public List<DynamicObject> DstSubRows;

        private DynamicObject replaceObject;

        /// <summary>
        /// 关键字段替换参数
        /// </summary>
        public DynamicObject ReplaceObject { get => replaceObject;
            set {
                // The destination lists are copied into new Lists on every set, so a later change
                // to the collections of the assigned object does not show up here until it is set
                // again.
                replaceObject = value;
                DstMainRows = (replaceObject["EntityMainItems"] as DynamicObjectCollection).ToList();
                DstSubRows = (replaceObject["Entity"] as DynamicObjectCollection).ToList();

                ReplacePolicy = replaceObject.GetDynamicObjectItemValue<string>("ReplacePolicy");
                ReplaceType = replaceObject.GetDynamicObjectItemValue<string>("ReplaceType");
            }
        }
        /// <summary>
        /// 替换策略
        /// </summary>
        public string ReplacePolicy;
        /// <summary>
        /// 替换方式
        /// </summary>
        public string ReplaceType;

        /// <summary>
        /// 主表差异行的RowId
        /// </summary>
        public List<string> DelMainRowIds;
        /// <summary>
        /// 子表差异行的RowId
        /// </summary>
        public List<string> DelSubRowIds;
        public ReplaceSet() { }
        public ReplaceSet(List<int> selRowsIndex, List<DynamicObject> srcReplaceRows)
        {
            BOMChItems = srcReplaceRows;
            // Rows with a blank ParentRowId are top-level rows; any row with a parent goes to the
            // sub list.
            SrcMainRows = srcReplaceRows.Where(x => x["ParentRowId"].IsNullOrEmptyOrWhiteSpace())
                .ToList();
            SrcSubRows = srcReplaceRows.Where(x => !x["ParentRowId"].IsNullOrEmptyOrWhiteSpace())
                .ToList();
        }

        /// <summary>
        /// RowId对比确定要删除的行
        /// </summary>
        public void Compare()
        {
            List<string> opIds = SrcMainRows.Select(x => x["RowId"].ConvertTo<string>()).ToList();
            List<string> bomids = DstMainRows.Select(x => x["BOMRowId"].ConvertTo<string>())
                .Distinct().ToList();
            // Source main RowIds that no destination row references. For example, source {a, b, c}
            // with BOMRowIds {a, a, c} gives DelMainRowIds = {b}. Except also removes repeated
            // source ids.
            DelMainRowIds = opIds.Except(bomids).ToList();

            opIds = SrcSubRows.Select(x => x["RowId"].ConvertTo<string>()).ToList();
            bomids = DstSubRows.Select(x => x["SubBOMRowId"].ConvertTo<string>())
                .Distinct().ToList();
            // The same comparison for sub rows, matching RowId against SubBOMRowId.
            DelSubRowIds = opIds.Except(bomids).ToList();
        }
    }
}
