/*
 * Expression context for participant scripts. It routes field reads and writes to the workflow
 * instance and the bill being processed. The constructor registers TrySetWFField and TryGetWFField
 * with the base context. Writes go to activity variables first, then to process variables. Reads
 * of keys starting with "WF" call a member on the WFWrapper found by reflection. Any other read
 * becomes a "key.Id" lookup on the bill through TryGetBillValue, and a failed lookup ends in a
 * KDException.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 可以在人员脚本中使用。如果需要可以增加方法。
    /// </summary>
	public class WorkflowParticipantContext : BOSExpressionContext
	{
		/// <summary>
		/// Kept for the lifetime of the context; it supplies the activity and process instances for
		/// writes and the bill and business info for reads.
		/// </summary>
		private ActionEventContext _workflowContext;
		/// <summary>
		/// Target object for "WF" keys; it is built once in the constructor by one of the virtual
		/// CreateWFWrapper overloads.
		/// </summary>
		private WFWrapper _wfWrapper;

		public ActionEventContext ActionEventContext
		{
			get
			{
				return _workflowContext;
			}
		}

        /// <summary>
        /// 构造 pg48623 更新迭代25433 相关
        /// </summary>
		public WorkflowParticipantContext(ActionEventContext ctx)
            : this(ctx, false)
		{
		}

        /// <summary>
        /// 构造 pg48623 更新迭代25433 相关
        /// </summary>
        public WorkflowParticipantContext(ActionEventContext ctx, bool isPreExecute)
            : base(ctx.BOSContext)
        {
            _workflowContext = ctx;
            // CreateWFWrapper is virtual and is called from this constructor, so a subclass
            // override runs before the subclass's own constructor body and must not rely on fields
            // that body sets.
            _wfWrapper = isPreExecute ? CreateWFWrapper(ctx, isPreExecute) : CreateWFWrapper(ctx);
            // Both handlers return true or throw, so a failed lookup surfaces as an exception from
            // SetField or GetField rather than as a false result.
            BindSetField(new TrySetValueHandler(this.TrySetWFField));
            BindGetField(new TryGetValueHandler(this.TryGetWFField));
        }

        /// <summary>
        /// 返回WFWrapper
        /// </summary>
        protected virtual WFWrapper CreateWFWrapper(ActionEventContext ctx)
        {
            return new WFWrapperForParticipant(ctx);
        }

        /// <summary>
        /// 返回WFWrapper
        /// pg48623 更新迭代25433 相关
        /// </summary>
        protected virtual WFWrapper CreateWFWrapper(ActionEventContext ctx, bool isPreExecute)
        {
            return new WFWrapperForParticipant(ctx,isPreExecute);
        }

        private bool TrySetWFField(string key, object value)
        {
            SetField(key, value);
            return true;
        }

        private bool TryGetWFField(string key, out object value)
        {
            value = GetField(key);
            return true;
        }

        /// <summary>
        /// The activity instance wins: a variable defined on both the activity and the process is
        /// written only to the activity.
        /// </summary>
        private void SetField(string key, object value)
        {
            if (_workflowContext.ActivityInstance.TrySetMember(key, value))
            {
                return;
            }
            if (_workflowContext.ProcessInstance.TrySetMember(key, value))
            {
                return;
            }
            throw new KDException("WF", ResManager.LoadKDString("尝试赋值时找不到对应的流程/节点变量：", "002524030015988", SubSystemType.WF) + key);
        }

        private object GetField(string key)
        {
            // The prefix test is case-sensitive, so "wf." keys go to the bill lookup instead.
            if (key.StartsWith("WF"))
            {
                return GetWfWrapperField(key);
            }
            // The ".Id" suffix is appended before the bill lookup; for example "FSupplier" is
            // looked up as "FSupplier.Id", and TryGetBillValue may strip it again for some field
            // types.
            key += ".Id";
            object result;
            if (TryGetBillValue(key, out result))
            {
                return result;
            }
            throw new KDException("WF", ResManager.LoadKDString("找不到对应的变量", "002524030015991", SubSystemType.WF) + key);
        }

        /// <summary>
        /// 其它可重写方法：从单据类型中获取变量
        /// </summary>
        protected virtual bool TryGetBillValue(string key, out object value)
        {
            // Any exception during lookup becomes a false return with a null value, which GetField
            // turns into its "variable not found" KDException.
            try
            {
                string[] array = key.Split('.');
                // The part before the first dot names the field; for "FSupplier.Id" this is
                // "FSupplier".
                Field field = _workflowContext.BusinessInfo.GetField(array[0]);
                // A property field on an entry entity is read straight from the active bill
                // object: for every row of the entry it follows the control field to its base
                // data, then to the source field's object. It joins the first value of each such
                // object with commas and skips rows where either link is null.
                if (field is BasePropertyField && field.Entity is EntryEntity)
                {
                    //为了展示【指定分录行的基础资料的多选字段】，做特殊处理
                    BasePropertyField basePropertyField = field as BasePropertyField;
                    var dycol = this.ActionEventContext.BOSBill.ActiveObject[basePropertyField.ControlField.Entity.EntryName] as DynamicObjectCollection;
                    var strReuslt=dycol.Select(dyo => dyo[basePropertyField.ControlField.PropertyName] as DynamicObject)
                              .Where(r => r != null)
                              .Select(r => r[basePropertyField.SourceField.PropertyName] as DynamicObject)
                              .Where(r => r != null)
                              .Select(r => r[0]).ToArray();
                    value = String.Join(",", strReuslt);
                    return true;
                }
                string key2 = key;
                // For multi-select base data, for fields not on the header entity (EntityType not
                // 0), and for property fields whose source is multi-select, the bare field key is
                // passed instead of "key.Id". Other fields keep the full dotted key.
                if (field != null && (field is MulBaseDataField || field.Entity.EntityType != 0 || (field is BasePropertyField && (field as BasePropertyField).SourceField is MulBaseDataField)))
                {
                    key2 = array[0];
                }
                object expressionValue = CalcExprParser.GetExpressionValue(_workflowContext.BOSBill, _workflowContext.BusinessInfo, (field != null) ? field.EntityKey : string.Empty, _workflowContext.BOSContext, key2);
                // A null expression value is reported as the string "0".
                if (expressionValue == null)
                {
                    value = "0";
                }
                else if (expressionValue is LazyCollection<object, object>)
                {
                    LazyCollection<object, object> lazyCollection = expressionValue as LazyCollection<object, object>;
                    List<string> list = new List<string>();
                    // A multi-select field on a non-header entity yields a collection of per-row
                    // collections, so both levels are walked; otherwise each item is a single
                    // object. In both cases the first value of each non-null object is kept, so
                    // two rows whose first values are 1001 and 1002 give "1001,1002".
                    if (field is MulBaseDataField && field.Entity.EntityType != 0)
                    {
                        foreach (LazyCollection<object, object> current in lazyCollection)
                        {
                            if (current != null)
                            {
                                foreach (DynamicObject rowObject in current)
                                {
                                    if (rowObject != null)
                                    {
                                        list.Add(Convert.ToString(rowObject[0]));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (DynamicObject headObject in lazyCollection)
                        {
                            if (headObject != null)
                            {
                                list.Add(Convert.ToString(headObject[0]));
                            }
                        }
                    }
                    value = string.Join(",", list);
                }
                else if (field is BasePropertyField && (field as BasePropertyField).SourceField is MulBaseDataField)
                {
                    //处理多选基础资料字段取值，只能同时使用多选字段的一个属性显示

                    var MulBaseList = expressionValue as DynamicObjectCollection;
                    // An empty string stands for a missing collection here, while a null
                    // expression value above gives "0".
                    if (MulBaseList == null)
                        value = "";
                    else
                    {
                        // Only the first value of each selected base data object is joined; items
                        // whose object or first value is null are dropped.
                        var strResult = MulBaseList.Select(dyo => dyo[(field as BasePropertyField).SourceField.PropertyName] as DynamicObject)
                                   .Where(r => r != null && r[0] != null)
                                   .Select(r => r[0].ToString());
                        value = string.Join(",", strResult);
                    }
                }
                else
                {
                    value = expressionValue;
                }
                return true;
            }
            catch (Exception)
            {
                value = null;
                return false;
            }
        }

        private object GetWfWrapperField(string key)
        {
            // Removes "WF" plus one separator character, so "WF.Name(a,b)" becomes "Name(a,b)".
            key = key.Substring("WF".Length + 1);
            int num = key.IndexOf("(");
            int closeIndex = key.IndexOf(")");
            // When both parentheses are present, the text before "(" is taken as a public method
            // name on the wrapper and the text inside is split on commas, one piece per parameter
            // by position.
            if (num != -1 && closeIndex != -1)
            {
                string name = key.Substring(0, num);
                string s = key.Substring(num + 1, closeIndex - num - 1);
                string[] array = s.Split(',');
                System.Reflection.MethodInfo method = _wfWrapper.GetType().GetMethod(name);
                System.Reflection.ParameterInfo[] parameters = method.GetParameters();
                object[] convertedArgs = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type parameterType = parameters[i].ParameterType;
                    // Only string and value-type parameters are converted from their text with
                    // Convert.ChangeType; for example "5" becomes 5 for an int parameter. Other
                    // class-typed parameters stay null in the argument array.
                    if (parameterType.Equals(typeof(string)) || !parameterType.IsClass)
                    {
                        convertedArgs[i] = Convert.ChangeType(array[i], parameterType);
                    }
                }
                return method.Invoke(_wfWrapper, convertedArgs);
            }
            // Without parentheses the rest of the key is read as a property of the wrapper by
            // name.
            return _wfWrapper.GetType().InvokeMember(key, System.Reflection.BindingFlags.GetProperty, null, _wfWrapper, null);
        }
	}
}
