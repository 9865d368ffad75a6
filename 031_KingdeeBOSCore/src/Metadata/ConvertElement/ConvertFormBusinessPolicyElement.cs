/*
 * A conversion policy that carries a list of form business services and names its policy class
 * through an assembly-qualified type string. EndInit puts the list in Seq order before base
 * initialization finishes.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 单据服务映射策略
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ConvertFormBusinessPolicyElement : ConvertPolicyElement
    {
        public ConvertFormBusinessPolicyElement() : base() { }
        public ConvertFormBusinessPolicyElement(string key) : base(key) { }
        public ConvertFormBusinessPolicyElement(ConvertRuleElement rule) : base(rule) { }

        public override string ConvertPolicyTypeName
        {
            get { return "Kingdee.BOS.App.Core.Convertible.ConvertFormBusinessPolicy,Kingdee.BOS.App.Core"; }
        }

        public override int OrderNo
        {
            get { return 7; }
        }

        [CollectionProperty]
        public List<FormBusinessService> FormBusinessList { get; set; }

        public override void BeginInit()
        {
            base.BeginInit();
        }
        public override void EndInit()
        {
            if (this.FormBusinessList != null && this.FormBusinessList.Count > 0)
            {
                // Sorts in place by ascending Seq, so Seq 3, 1, 2 becomes 1, 2, 3; List.Sort is
                // not stable, so services with equal Seq may swap places.
                this.FormBusinessList.Sort(delegate(FormBusinessService x, FormBusinessService y) { return x.Seq - y.Seq; });
            }
            base.EndInit();
        }
    }
}
