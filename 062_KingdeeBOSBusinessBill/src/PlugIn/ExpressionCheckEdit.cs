/*
 * Bill plug-in that lists, for one target form, the rule conditions, field update actions and
 * operation conditions whose text contains a "/". On a new record opened from a parent, OnLoad
 * copies the parent's CurrentNodeId into FBase. AfterBindData then reads the referenced form's id,
 * and addFormIdByObject loads that form's cached metadata. Matching entity service rules go into
 * FEntity, field update actions into FUpdateEntity, and operation services and validations into
 * FOperationEntity, each through its own row helper. Only the entries that received rows are
 * refreshed afterwards.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 表单规则条件验证修改（新）
    /// </summary>
    public class ExpressionCheckEdit : AbstractBillPlugIn
    {

        /// <summary>
        /// Id of the form whose metadata is inspected, taken from the FBase base-data value.
        /// </summary>
        public string Fid;

        public override void OnLoad(EventArgs e)
        {
            //传入表单ID
            if (View.ParentFormView != null && View.ParentFormView.OpenParameter.GetCustomParameter("CurrentNodeId") != null)
            {
                // Only a new record whose parent supplies CurrentNodeId gets FBase prefilled;
                // existing records keep their stored value.
                if (View.OpenParameter.Status == OperationStatus.ADDNEW) //新增情况下
                {
                    this.Model.SetValue("FBase", View.ParentFormView.OpenParameter.GetCustomParameter("CurrentNodeId"));
                }
            }
            base.OnLoad(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            //检查传入表单ID
            if (this.View.Model.GetValue("FBase") != null)
            {
                // FBase holds a base-data object, and its Id is the form id passed on for metadata
                // loading.
                Fid = (this.View.Model.GetValue("FBase") as DynamicObject)["Id"].ToString();
                addFormIdByObject(Fid);
            }
            else if (StringUtils.IsEmpty(Fid))
            {
                this.View.Model.SetValue("FBase", Fid);
            }
            base.AfterBindData(e);
        }



        /// <summary>
        /// 通过传入表单标识进行表单规则条件验证相关数据的获取
        /// </summary>
        /// <param name="id"></param>
        private void addFormIdByObject(string id)
        {
            //获取表单数据
            List<EntityServiceRule> eserlist = new List<EntityServiceRule>();
            // Rows are added between BeginIniti and EndIniti, and the entry views are refreshed
            // only after EndIniti.
            this.Model.BeginIniti();
            object metaData = FormMetaDataCache.GetCachedFormMetaData(base.View.Context, id);
            FormMetadata forms = new FormMetadata();
            // Anything other than FormMetadata from the cache, including null, ends the method
            // with no rows added.
            if (metaData is FormMetadata)
            {
                forms = metaData as FormMetadata;
            }
            else
            {
                return;
            }

            // Every rule text examined below is kept only if it contains this slash.
            var partt = "/";//判断前提条件是否包含此条件      

            // seq is both the next FEntity row index and the count of rows added; after EndIniti
            // it decides whether FEntity is refreshed.
            int seq = 0;
            foreach (var entity in forms.BusinessInfo.Entrys)
            {
                // Rules are sorted by Seq one entity at a time. The list is cleared at the end of
                // each entity, so rules never carry over into the next one.
                eserlist.AddRange(entity.EntityServiceRules);
                eserlist = eserlist.OrderBy(n => n.Seq).ToList();//排序后的list集合         

                //获取前提条件预验证数据
                foreach (var rule in eserlist)//过滤含URL的前提条件和表达式
                {
                    // One rule can add several rows: its precondition, then each true-branch
                    // service, then each false-branch service that contains the slash, in that
                    // order. Every row is labelled with the entity name and the rule description.
                    if (rule.PreCondition.Contains(partt))
                    {
                        addFEntityRow(seq, entity.Name, rule.Description, ResManager.LoadKDString("规则条件", "002012030024500", SubSystemType.BOS, new object[0]), rule.PreConditionDesc, rule.PreCondition);
                        seq++;
                    }
                    EntityServiceRule.FormBusinessServiceCollection trueList = rule.WhenTrueBusinessServices;//过滤含URL的条件成立时公式
                    foreach (FormBusinessService whenture in trueList)
                    {
                        if (whenture.Parameters.Contains(partt))
                        {
                            addFEntityRow(seq, entity.Name, rule.Description, ResManager.LoadKDString("条件成立时", "002012030024497", SubSystemType.BOS, new object[0]), whenture.Description, whenture.Parameters);
                            seq++;
                        }
                    }
                    EntityServiceRule.FormBusinessServiceCollection falseList = rule.WhenFalseBusinessServices;
                    foreach (FormBusinessService whenFalse in falseList)
                    {
                        if (whenFalse.Parameters.Contains(partt))
                        {
                            addFEntityRow(seq, entity.Name, rule.Description, ResManager.LoadKDString("条件不成立时", "002012030024498", SubSystemType.BOS, new object[0]), whenFalse.Description, whenFalse.Parameters);
                            seq++;
                        }
                    }
                }
                eserlist.Clear();
            }

            //获取字段数据，FUpadateEntity从上往下排列
            int pos = 0;
            // For every field, each update action whose parameters contain the slash becomes one
            // FUpdateEntity row. Each row is inserted at the next position, so rows keep field
            // order.
            foreach (var field in forms.BusinessInfo.GetFieldList())
            {
                //取值集公式
                List<FormBusinessService> valueset = field.UpdateActions;
                foreach (var vs in valueset)
                {
                    if (vs.Parameters.Contains(partt))//过滤含URL的字段更新
                    {
                        addFUpdateEntityRow(pos, field.Name, vs.Description, vs.Parameters);
                        pos++;
                    }
                }
            }

            //获取操作数据
            int rpos = 0;
            // For each operation, application services are checked on their preconditions, and
            // validations on both precondition and expression. A validation that matches on both
            // adds two rows, and null texts are skipped.
            List<FormOperation> formOperationList = forms.BusinessInfo.GetForm().FormOperations;
            if (!ObjectUtils.IsNullOrEmpty(formOperationList))
            {
                foreach (var opera in formOperationList)
                {
                    //操作公式
                    List<FormBusinessService> operas = opera.AppBusinessService;
                    if (operas != null && !ObjectUtils.IsNullOrEmpty(operas))
                    {
                        foreach (var o in operas)
                        {
                            if (o.PreCondition != null && o.PreCondition.Contains(partt))
                            {
                                addFOperationEntityRow(rpos, opera.OperationName, o.Description, ResManager.LoadKDString("前提条件", "002012030024499", SubSystemType.BOS, new object[0]), o.PreCondition);
                                rpos++;
                            }
                        }
                    }
                    //验证方案
                    List<AbstractValidation> vali = opera.Validations;
                    if (vali != null && !ObjectUtils.IsNullOrEmpty(vali))
                    {
                        foreach (var v in vali)
                        {
                            if (v.PreCondition != null && v.PreCondition.Contains(partt))
                            {
                                addFOperationEntityRow(rpos, opera.OperationName, v.Description, ResManager.LoadKDString("前提条件", "002012030024499", SubSystemType.BOS, new object[0]), v.PreCondition);
                                rpos++;
                            }
                            if (v.Express != null && v.Express.Contains(partt))
                            {
                                addFOperationEntityRow(rpos, opera.OperationName, v.Description, ResManager.LoadKDString("前提条件", "002012030024499", SubSystemType.BOS, new object[0]), v.Express);
                                rpos++;
                            }
                        }
                    }
                }
            }
            this.Model.EndIniti();
            // Each entry grid is redrawn only if at least one row was added to it.
            if (seq > 0)
            {
                this.View.UpdateView("FEntity");
            }
            if (pos > 0)
            {
                this.View.UpdateView("FUpdateEntity");
            }
            if (rpos > 0)
            {
                this.View.UpdateView("FOperationEntity");
            }
        }

        /// <summary>
        /// 新增单据头规则分录
        /// </summary>
        private void addFEntityRow(int i, string entityName, string ruleDescription, string conditionType, string conditionDesc, string condition)
        {
            // The row is appended and then written at index i. That index matches the new row only
            // while FEntity starts empty and i counts up from 0.
            this.Model.CreateNewEntryRow("FEntity"); // 在分录上新增一行数据            
            this.Model.SetValue("FElementName", entityName, i);
            this.Model.SetValue("FRuleName", ruleDescription, i);
            this.Model.SetValue("FConditionType", conditionType, i);
            this.Model.SetValue("FConditionKey", conditionDesc, i);
            this.Model.SetValue("FConditionValue", condition, i);
        }

        /// <summary>
        /// 在指定位置插入字段分录
        /// </summary>
        private void addFUpdateEntityRow(int j, string fieldName, string description, string conditionValue)
        {
            // Inserts at index j. Callers pass 0, 1, 2 and so on in order, so this acts like
            // appending and keeps the source order.
            this.Model.InsertEntryRow("FUpdateEntity", j);
            this.Model.SetValue("FUpdateName", fieldName, j);
            this.Model.SetValue("FUpdateKey", description, j);
            this.Model.SetValue("FUpdateValue", conditionValue, j);
        }

        /// <summary>
        /// 在指定位置插入操作分录
        /// </summary>
        private void addFOperationEntityRow(int z, string operationName, string description, string conditionType, string conditionValue)
        {
            // Same insertion pattern for operation rows, with the position supplied by rpos.
            this.Model.InsertEntryRow("FOperationEntity", z);
            this.Model.SetValue("FOperationName", operationName, z);
            this.Model.SetValue("FOperationDec", description, z);
            this.Model.SetValue("FOperationDec", description, z);
            this.Model.SetValue("FOperationType", conditionType, z);
            this.Model.SetValue("FOperationValue", conditionValue, z);
        }
    }
}
