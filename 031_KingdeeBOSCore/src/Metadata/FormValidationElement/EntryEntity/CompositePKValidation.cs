/*
 * Composite key validation element for entry rows; the configuration flag
 * UseOldCompositePkValidator picks which validator type name is returned.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity
{
    /// <summary>
    /// 组合主键校验器校验元素
    /// </summary>
    [Serializable]
    public class CompositePKValidation : CompositeFieldValidation
    {
        /// <summary>
        /// 内置校验器的类名
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                // Read on every access, so a change to the flag affects the next lookup of the
                // validator class.
                if (KDConfiguration.Current.UseOldCompositePkValidator)
                {
                    return "Kingdee.BOS.App.Core.Validation.EntryEntity.CompositePKValidator,Kingdee.BOS.App.Core";
                }
                return "Kingdee.BOS.App.Core.Validation.EntryEntity.CompositeFieldValidator,Kingdee.BOS.App.Core";
            }
        }      
    }
}
