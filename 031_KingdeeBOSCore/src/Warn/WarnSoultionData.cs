/*
 * Bundles a warning solution's ID with up to three form metadata objects: the solution's own, the
 * warned object's and the data source's. The constructors chain, each adding one more metadata, so
 * any metadata not passed stays null. The ID and solution metadata are fixed at construction,
 * while the other two can be replaced later. Each BusinessInfo property reads through its metadata
 * and gives null when that metadata is missing.
 */
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Warn
{
    public class WarnSoultionData
    {
        /// <summary>
        /// 方案ID
        /// </summary>
        public string SolutionId { get; private set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="solutionId">方案ID</param>
        /// <param name="solutionFormMetadata">方案FormMetadata</param>
        public WarnSoultionData(string solutionId, FormMetadata solutionFormMetadata)
        {
            // Neither argument is checked, so a null solution metadata is stored and
            // SolutionBusinessInfo then returns null.
            SolutionId = solutionId;
            SolutionFormMetadata = solutionFormMetadata;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="solutionId">方案ID</param>
        /// <param name="solutionFormMetadata">方案FormMetadata</param>
        /// <param name="dataObjectFormMetadata">预警对象FormMetadata</param>
        public WarnSoultionData(string solutionId, FormMetadata solutionFormMetadata, FormMetadata dataObjectFormMetadata)
            : this(solutionId, solutionFormMetadata)
        {
            // Chains to the two-argument constructor first, so the ID and solution metadata are
            // set before the object metadata.
            DataObjectFormMetadata = dataObjectFormMetadata;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="solutionId">方案ID</param>
        /// <param name="solutionFormMetadata">方案FormMetadata</param>
        /// <param name="dataObjectFormMetadata">预警对象FormMetadata</param>
        /// <param name="dataSourceFormMetadata">数据源FormMetadata</param>
        public WarnSoultionData(string solutionId, FormMetadata solutionFormMetadata,
            FormMetadata dataObjectFormMetadata, FormMetadata dataSourceFormMetadata)
            : this(solutionId, solutionFormMetadata, dataObjectFormMetadata)
        {
            // This is the full constructor; callers that omit the data source leave
            // DataSourceFormMetadata null until it is assigned.
            DataSourceFormMetadata = dataSourceFormMetadata;
        }
        /// <summary>
        /// 方案FormMetadata
        /// </summary>
        public FormMetadata SolutionFormMetadata { get; private set; }

        /// <summary>
        /// 方案的BussinessInfo
        /// </summary>
        public BusinessInfo SolutionBusinessInfo
        {
            get
            {
                // Resolved on every read rather than cached, so it always reflects the current
                // metadata.
                if (this.SolutionFormMetadata != null)
                {
                    return this.SolutionFormMetadata.BusinessInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// 预警对象FormMetadata
        /// </summary>
        public FormMetadata DataObjectFormMetadata { get; set; }
        /// <summary>
        /// 预警对象的BusinessInfo
        /// </summary>
        public BusinessInfo DataObjectBusinessInfo
        {
            get
            {
                // The metadata is settable, so this result can change after construction.
                if (this.DataObjectFormMetadata != null)
                {
                    return this.DataObjectFormMetadata.BusinessInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// 数据源的FormMetadata
        /// </summary>
        public FormMetadata DataSourceFormMetadata { get; set; }
        /// <summary>
        /// 数据源BusinessInfo
        /// </summary>
        public BusinessInfo DataSourceBusinessInfo
        {
            get
            {
                if (this.DataSourceFormMetadata != null)
                {
                    return this.DataSourceFormMetadata.BusinessInfo;
                }
                return null;
            }
        }
    }
}
