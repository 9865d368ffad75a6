/*
 * Validator base for checks on material lists copied from a bill of materials. It provides a BOM
 * data lookup trimmed to the fields those checks compare. GetSubBOMData loads ENG_BOM objects for
 * the given ids, either straight from the database or through a cached load.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 验证用料清单复制源单为物料清单
    /// </summary>
    public class BaseBomCobyChildValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// Groups the material, auxiliary property, BOM, backflush type and issue type of a child
        /// line. Because it is a struct, two instances with equal field values compare equal under
        /// the default Equals.
        /// </summary>
        public struct Multidimension
        {
            /// <summary>
            /// 物料Id
            /// </summary>
            public long MaterialId { get; set; }

            /// <summary>
            /// 辅助属性Id
            /// </summary>
            public long AuxPropId { get; set; }

            /// <summary>
            /// BOMId
            /// </summary>
            public long BomId { get; set; }

            /// <summary>
            /// 倒冲类型
            /// </summary>
            public string BackFlushType { get; set; }

            /// <summary>
            /// 发料方式
            /// </summary>
            public string IssueType { get; set; }
        }

        /// <summary>
        /// 获取物料清单数据包
        /// </summary>
        /// <param name="bomIds"></param>
        /// <returns></returns>
        public virtual IEnumerable<DynamicObject> GetSubBOMData(
            Context ctx
            , List<long> bomIds
            , bool IsFromDB = false)
        {
            // These are the only BOM fields in the trimmed type, so any other field read from the
            // result will not be loaded.
            List<string> fields = new List<string>() {
                        "FID",
                        "FNumber",
                        "FMATERIALID",
                        "FMATERIALIDCHILD",
                        "FBOMID",
                        "FAuxPropId",
                        "FBACKFLUSHTYPE",
                        "FISSUETYPE"
                        };
            var metadata = AppServiceContext.MetadataService.Load(ctx, "ENG_BOM", true) as FormMetadata;
            var businessInfo = metadata.BusinessInfo.GetSubBusinessInfo(fields);
            //按需加载时，只是更新了上下文时的克隆后的实体元数据，数据上下文中的前端的值不会更新
            //这里按需加载，主要是分组物料较多时，减少事务里面的重放次数
            if (IsFromDB)
            {
                // IsFromDB reads rows through the view service, and the default path goes through
                // the cached loader. Ids are de-duplicated in both branches.
                return AppServiceContext.ViewService.Load(ctx,
                    bomIds.Distinct().Select(s => (object)s).ToArray(), businessInfo.GetDynamicObjectType()).AsEnumerable<DynamicObject>();
            }
            return MFGDataManagerUtil.LoadDataWithCache(ctx, bomIds.Distinct().Select(s => (object)s).ToArray(), businessInfo.GetDynamicObjectType());
        }
    }
}
