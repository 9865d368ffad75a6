/*
 * Previews the bill cover instead of printing it. The inherited cover operation runs unchanged
 * except for two values: the action in the client payload becomes "preview" and the client action
 * name becomes "printPreview".
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.VersionInfor;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    [Description("影像接入-打印预览封面"), System.ComponentModel.Category("ShareCenter"), KingdeeOperation]
    [ProductVersion(ProductVersionSet.SS | ProductVersionSet.EMP | ProductVersionSet.EMS | ProductVersionSet.YUN)]
    public class ASCPreviewCover:ASCPrintCover
    {
        protected override string Action
        {
            get
            {
                return "preview";
            }
        }
        protected override string ActionName
        {
            get { return "printPreview"; }
        }

        /// <summary>
        /// Returns this subclass, so a new instance keeps the preview behaviour.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new ASCPreviewCover();
        }
    }
}
