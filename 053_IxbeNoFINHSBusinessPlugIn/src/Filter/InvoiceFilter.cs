/*
 * Presents the IV_PURCHASEIC form's model and layout in this dynamic form. OnSetBusinessInfo hands
 * the view IV_PURCHASEIC's business info as both business and bill info. OnSetLayoutInfo starts
 * from a copy of the opened form's own layout and adds the entity control appearances taken from a
 * copy of IV_PURCHASEIC's layout.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    public class InvoiceFilter : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// 查询域字段列表
        /// </summary>
        private List<Kingdee.BOS.Core.Metadata.QueryElement.SelectField> SelectFields { get; set; }


        /// <summary>
        /// 界面创建前事件触发
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.View.Context, "IV_PURCHASEIC");

        }
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            var filterMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.View.Context, "IV_PURCHASEIC");

            //创建业务实体 业务对象并传递给运行时视图
            e.BusinessInfo = filterMeta.BusinessInfo;
            e.BillBusinessInfo = filterMeta.BusinessInfo;
        }
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            var filterMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.View.Context, "IV_PURCHASEIC");
            //处理原始布局控件外观
            LayoutInfo layoutInfo = ((LayoutInfo)ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.GetLayoutInfo()));
            //查询域
            LayoutInfo queryInfo = ((LayoutInfo)ObjectUtils.CreateCopy(filterMeta.GetLayoutInfo()));
            //创建布局外选项卡上控件的外观
            foreach (var item in filterMeta.BusinessInfo.Entrys)
            {
                // The loop stops at the first entity without an appearance, so entities after it
                // contribute no controls.
                var ea = queryInfo.GetEntityAppearance(item.Key);
                if (ea == null)
                {
                    break;
                }
                foreach (ControlAppearance appearance in ea.Layoutinfo.Appearances)
                {
                    layoutInfo.Add(appearance);
                }
            }


            //设置界面以什么形式来呈现数据
            e.LayoutInfo = layoutInfo;
            // The merged layout serves as both layout and bill layout, matching the business info
            // set in OnSetBusinessInfo.
            e.BillLayoutInfo = layoutInfo;
        }

    }
}
