/*
 * Adjusts a receivable/payable list filter form. On initialization it hides the tax-combination
 * document tab when the tax-combination system parameter is off. It also has helpers that read a
 * caller's custom parameter into ShowMode and derive a separate FormId from that mode. ShowMode is
 * state shared by these helpers: GetCustomerPara fills it and SetFormID reads it, so the parameter
 * must be read before the form id is set.
 */
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.CommonFilter;
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.FIN.Core;
using IxbeNo.FIN;
namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 应收应付预入库查询插件
    /// </summary>
   public class ARAPAbleFilter : AbstractListFilterPlugIn
    {        
        #region  属性
        private const string FTaxDetailSubEntity = "FTaxDetailSubEntity";
        /// <summary>
        /// Query mode taken from the parent form's FFUNCTION parameter; it stays 0 until
        /// GetCustomerPara finds that parameter.
        /// </summary>
        public short ShowMode
        {
            get;
            set;
        }
        #endregion

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //此方法必须放在这里，OnInitialize中只能从模型中获取KVPair，不能通过View
            this.InitSelectEntityVisible();
        }

        /// <summary>
        /// 不开启税组合时，隐藏【税组合关联单据】查询页签
        /// </summary>
        private void InitSelectEntityVisible()
        {
            if (!IsUseTaxCombination())
            {
                // A filter form whose metadata has no such entity is left unchanged, which is why
                // the lookup is checked before Visible is set.
                if (this.Model.EntityObject.GetEntity(FTaxDetailSubEntity) == null)
                {
                    return;
                }
                this.Model.EntityObject.GetEntity(FTaxDetailSubEntity).Visible = false;
            }
        }

        /// <summary>
        /// 是否使用税组合
        /// </summary>
        /// <returns></returns>
        private bool IsUseTaxCombination()
        {
            bool bIsUse = false;
            // Reads ENABLEDTAXMIX from TM_SystemParameter with -1 for both scope ids and 0 as the
            // default; a null result keeps the answer false.
            object obj = SystemParameterServiceHelper.GetParamter(this.Context, -1, -1, "TM_SystemParameter", "ENABLEDTAXMIX", 0L);
            if (obj != null)
            {
                bIsUse = Convert.ToBoolean(obj);
            }

            return bIsUse;
        }

        #region 区分明细查询菜单
        //设置窗体ID，为了区分查询类型提供数据访问
        private void SetFormID()
        {
            string formID = this.Model.FormId;
            // Unless ShowMode equals the numeric value of After, the enum member's name is
            // appended, so a FormId "X" becomes "XAfter" and each query type gets its own id.
            if (ShowMode != Convert.ToInt16(HiddenMenuCondition.After))
            {
                formID += HiddenMenuCondition.After.ToString();
            }
            this.Model.FormId = formID;
        }

        /// <summary>
        /// 从自定义参数中获取标识是明细条件查询还是汇总条件查询
        /// </summary>
        /// <returns></returns>
        protected bool GetCustomerPara()
        {
            //前一个界面传来的对象
           object Param1 = this.View.ParentFormView.OpenParameter.GetCustomParameter("FFUNCTION");
            bool ShowParentCard = false;
            //获取参数类型
            if (Param1 != null)
            {
                // True only when FFUNCTION was passed; its text is parsed as a 16-bit number, so
                // non-numeric text throws.
                ShowParentCard = true;
                //计算ShowMoe的标识取值，根据参数走不同的查询条件
                ShowMode = Convert.ToInt16(Param1.ToString());
            }
            return ShowParentCard;
        }

        #endregion

       
    }
}
