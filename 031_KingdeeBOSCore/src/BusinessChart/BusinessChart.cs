/*
 * Builds a chart definition from a stored chart object and the metadata of the form it charts. The
 * constructor rejects null inputs and reads the gather, X and Y field keys as text. It resolves
 * each key to a Field of the source form's BusinessInfo, and uses the Y field's caption in the
 * user's locale as the Y title. All state is set once in the constructor behind private setters,
 * so a changed object or changed metadata needs a new instance.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Text;

namespace Kingdee.BOS.Core.BusinessChart
{
    public class BusinessChart
    {
        public string GatherStatusFieldKey { get; private set; }

        public string GatherTimeFieldKey { get; private set; }

        public string XFieldKey { get; private set; }

        public string YFieldKey { get; private set; }

        public string GatherType { get; private set; }

        /// <summary>
        /// GatherType can match only one of these values, so at most one flag is true; any other
        /// value leaves both false and no gather field is resolved.
        /// </summary>
        public bool IsGatherByMonth { get { return GatherType == "1"; } }
        public bool IsGatherByStatus { get { return GatherType == "2"; } }


        public FormMetadata SourceFormMetadata { get; private set; }
        /// <summary>
        /// Returns null when there is no metadata, although the constructor never leaves
        /// SourceFormMetadata null.
        /// </summary>
        public BusinessInfo SourceBusinessInfo
        {
            get
            {
                if (SourceFormMetadata == null)
                {
                    return null;
                }
                return SourceFormMetadata.BusinessInfo;
            }
        }
        public DynamicObject BusinessChartObj { get; private set; }
        public Field XField { get; private set; }
        public Field YField { get; private set; }

        public Field GatherTimeField { get; private set; }

        public BillStatusField GatherStatusField { get; private set; }

        public int DisplayIndex { get; private set; }
        public string XTitle { get; private set; }
        public string YTitle { get; private set; }

        public string Style { get; private set; }

        public Context Context { get; private set; }

        public BusinessChart(DynamicObject businessChartObj, FormMetadata sourceFormMetadata, Context ctx)
        {
            if (businessChartObj == null)
            {
                throw new KDException("BusinessChart", "businessChartObj is null.");
            }
            if (sourceFormMetadata == null)
            {
                throw new KDException("BusinessChart", "sourceFormMetadata is null.");
            }
            if (ctx == null)
            {
                throw new KDException("BusinessChart", "ctx is null.");
            }
            // SourceFormMetadata must be stored before the field lookups below, because
            // SourceBusinessInfo reads through it.
            this.SourceFormMetadata = sourceFormMetadata;
            this.BusinessChartObj = businessChartObj;
            this.Context = ctx;

            this.GatherStatusFieldKey = ObjectUtils.GetString(businessChartObj["FGATHERSTATUSFIELDKEY"]);
            this.GatherTimeFieldKey = ObjectUtils.GetString(businessChartObj["FGATHERTIMEFIELDKEY"]);
            this.XFieldKey = ObjectUtils.GetString(businessChartObj["FXFIELDKEY"]);
            this.GatherType = ObjectUtils.GetString(businessChartObj["FGATHERTYPE"]);

            if (IsGatherByMonth)
            {
                this.GatherTimeField = SourceBusinessInfo.GetField(GatherTimeFieldKey);
            }
            else if (IsGatherByStatus)
            {
                // The 'as' cast leaves GatherStatusField null when the key resolves to a field
                // that is not a BillStatusField.
                this.GatherStatusField = SourceBusinessInfo.GetField(GatherStatusFieldKey) as BillStatusField;
            }

            this.XField = SourceBusinessInfo.GetField(XFieldKey);

            YFieldKey = ObjectUtils.GetString(businessChartObj["FYFIELDKEY"]);
            this.YField = SourceBusinessInfo.GetField(YFieldKey);

            // int.Parse throws if FSEQ does not read as an integer, which aborts construction.
            this.DisplayIndex = int.Parse(ObjectUtils.GetString(businessChartObj["FSEQ"]));
            this.XTitle = ObjectUtils.GetString(businessChartObj["FNAME"]);

            // YTitle stays empty when there is no Y field or the layout has no appearance for it;
            // otherwise it is the caption for the LCID of Context.LogLocale.
            string caption = string.Empty;
            if (YField != null)
            {
                FieldAppearance fieldAppearance = SourceFormMetadata.GetLayoutInfo().GetFieldAppearance(YField.Key);
                if (fieldAppearance != null)
                {
                    caption = fieldAppearance.Caption[this.Context.LogLocale.LCID];
                }
            }
            this.YTitle = caption;
            this.Style = ObjectUtils.GetString(businessChartObj["FCHARTTYPE"]);
        }
    }
}
