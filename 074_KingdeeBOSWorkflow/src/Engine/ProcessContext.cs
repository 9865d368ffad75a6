/*
 * Binds a running process instance to the business bill it was started for, so that workflow
 * expressions can read and write the bill's fields. A name is looked up first in the base map
 * context, then among the SYS and function keywords, and finally among the bill's fields. The
 * bill's data and form metadata are loaded lazily from the "KeyValue" and "FormId" process
 * variables and then cached. GetExtendExpressionVariables must run before
 * SetExtendExpressionProperties, because the latter reads the dictionary the former stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Providers;

namespace Kingdee.BOS.Workflow.Engine
{
    /// <summary>
    /// Completed activity instances are gathered by the ProcessTracker that the constructor
    /// installs as the tracker.
    /// </summary>
    public class ProcessContext : MapContext
    {
        #region Fields

        /// <summary>
        /// Holds the last dictionary built by GetExtendExpressionVariables;
        /// SetExtendExpressionProperties reads its "WF" entry and does nothing while this is null.
        /// </summary>
        private IDictionary<string, object> dic;
        /// <summary>
        /// Cached bill row; null until BOSBill first loads it or a caller assigns it.
        /// </summary>
        protected BOSDynamicRow _bosBill;
        /// <summary>
        /// Cached form metadata, filled on the first read of BusinessInfo.
        /// </summary>
        BusinessInfo _businessInfo;

        #endregion

        #region Constructor

        public ProcessContext(ProcessWrap p, Context bosContext)
            : base(p) 
        {
            #region check params
            if (bosContext == null)
            {
                throw new ArgumentNullException("bosContext");
            }

            #endregion

            // The tracker must be a ProcessTracker, because GetCompletedItems casts it back to
            // read the collected activity instances.
            Tracker = new ProcessTracker();
            BOSContext = bosContext;
        }

        #endregion

        #region Methods

        public Collection<IMapStateInstance> GetCompletedItems()
        {
            // Holds only the instances this context's tracker saw reach the Completed result, in
            // the order they completed.
            return (Tracker as ProcessTracker).ActivityInstances;
        }

        #endregion
        
        #region MapContext Members

        public override Context BOSContext
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取表达式中常量的值
        /// </summary>
        public override bool TryGetValue(string key, out object value)
        {
            // Variables known to the base context take precedence over every keyword and bill
            // field below.
            if (base.TryGetValue(key, out value))
            {
                return true;
            }

            // SYS resolves to a new SysVariables object on each lookup.
            if (key == "SYS")
            {
                value = new SysVariables(BOSContext);
                return true;
            }
            // EXIST is accepted here only when a "BOS_" definition is registered for it.
            if (key == "AVG"
                || (PythonFuncDefines != null && PythonFuncDefines.ContainsKey("BOS_" + key)))
            {
                // Function keywords return the function definition built by tryGetFunctionValue,
                // not a computed value.
                value = tryGetFunctionValue(key);
                return true;
            }

            // Any other key is read as a bill field; a failure anywhere here, including while
            // loading the bill, makes the lookup return false instead of throwing.
            try
            {
                value = BOSBill.GetFieldValue(key);
                var realFileld = BusinessInfo.GetField(key);
                if (value is LocaleValue)
                {
                    // Multilingual text is reduced to the entry for the current user's locale.
                    value = (value as LocaleValue)[BOSContext.UserLocale.LCID];
                }
                else if (value is string && value != null && realFileld is BasePropertyField
                         && ((BasePropertyField)realFileld).SourceField is ComboField)
                {
                    // For a property field whose source is a combo box, the text on the bill is
                    // matched against the item captions and replaced by that item's stored value.
                    // For example, a caption "Approved" whose item value is "B" yields "B". Text
                    // that matches no caption is returned unchanged.
                    var combo = ((BasePropertyField)realFileld).SourceField as ComboField;
                    if (combo != null)
                    {
                        var items = combo.EnumObject["Items"] as DynamicObjectCollection;
                        var strValue = value.ToString();
                        var currType = items.Select(r => r)
                            .FirstOrDefault(r => r["Caption"].ToString() == strValue);

                        if (currType != null)
                        {
                            value = currType["Value"];
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {

                return false;
            }

        }

        /// <summary>
        /// 赋值
        /// </summary>
        public override bool TrySetValue(string key, object value)
        {
            // Keys the base context does not accept are written to the bill field of that name, so
            // this method returns true for every key unless SetFieldValue throws.
            if (base.TrySetValue(key, value))
            {
                return true;
            }
            BOSBill.SetFieldValue(key, value);
            return true;
        }

        public override IDictionary<string, object> GetExtendExpressionVariables(MapStateContext stateContext, bool isPreExecute = false)
        {
            // The field keeps this dictionary so that SetExtendExpressionProperties can later pass
            // the "WF" object to the caller.
            dic = base.GetExtendExpressionVariables(stateContext);

            ActionEventContext eventCtx = new ActionEventContext();
            eventCtx.InitializeContext(stateContext);
            // Test-run contexts get the test wrapper; every other context gets the expression
            // wrapper, which also receives isPreExecute.
            if (stateContext.MapContext != null && stateContext.MapContext is Workflow.WFTest.WFTestProcessContext)
            {
                dic.Add("WF", new Workflow.WFTest.WFTestWrapperForText(eventCtx));
            }
            else
            {
                dic.Add("WF", new WFWrapperForExpression(eventCtx, isPreExecute));
            }
            return dic;
        }

        public override void SetExtendExpressionProperties(Action<object> SetExtendProperties)
        {
            object value;
            if (dic != null && dic.TryGetValue("WF", out value))
            {
                SetExtendProperties(value);
            }
        }
        #endregion

        #region Properties

        internal virtual BOSDynamicRow BOSBill
        {
            get
            {
                // Loaded once; later reads return the cached row until the setter replaces it.
                if (_bosBill == null)
                {
                    IBillService service = ServiceProvider.Bill;
                    ProcessInstance inst = this.MapInstance as ProcessInstance;
                    string billId;
                    string formId;
                    // A failure reading either variable, including a null process instance, is
                    // logged and rethrown as a KDException that carries the original message.
                    try
                    {
                        billId = inst.VariableInstances["KeyValue"].Value.ToString();
                        formId = inst.VariableInstances["FormId"].Value.ToString();
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(BOSContext, "ProcessContext->VariableInstances", ex.Message, ex);
                        throw new KDException("WF", ResManager.LoadKDString("在尝试获取单据相关变量值时发生了错误：", "002524030016177", SubSystemType.WF) + ex.Message, ex);
                    }
                    // A blank bill id or "0" means the bill has not been saved, so an empty data
                    // object of the form's type is wrapped, keyed on the first entity.
                    if (string.IsNullOrWhiteSpace(billId) || billId.Equals("0"))
                    {
                        //创建个新建动态行
                        Kingdee.BOS.Orm.DataEntity.DynamicObject newobj = BusinessInfo.GetDynamicObjectType().CreateInstance() as Kingdee.BOS.Orm.DataEntity.DynamicObject;
                        _bosBill = new BOSDynamicRow(newobj, BusinessInfo.Entrys[0].Key, BusinessInfo);
                    }
                    else
                    {
                        try
                        {
                            // Load errors are logged and then replaced by a generic localized
                            // message; the original exception text appears only in the log.
                            _bosBill = service.GetBill(BOSContext, billId, formId);
                        }
                        catch (Exception ex)
                        {
                            LoggerWithContext.Error(BOSContext, "ProcessContext->GetBill", ex.Message, ex);
                            throw new KDException("WF", ResManager.LoadKDString("当前单据加载有问题，提交流程失败，请稍后重新提交。", "002524030042200", SubSystemType.WF));
                        }

                    }

                }
                return _bosBill;
            }
            set
            {
                _bosBill = value;
            }
        }

        /// <summary>
        /// Form metadata for the process's "FormId" variable, fetched once and cached; unlike
        /// BOSBill, a failure here is wrapped in a plain Exception and not logged.
        /// </summary>
        internal BusinessInfo BusinessInfo
        {
            get
            {
                if (_businessInfo == null)
                {
                    IBillService service = ServiceProvider.Bill;
                    ProcessInstance inst = this.MapInstance as ProcessInstance;
                    string formId;
                    try
                    {
                        formId = inst.VariableInstances["FormId"].Value.ToString();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ResManager.LoadKDString("在尝试获取单据相关变量值时发生了错误：", "002524030016177", SubSystemType.WF) + ex.Message, ex);
                    }
                    _businessInfo = service.GetBusinessInfo(BOSContext, formId);
                }
                return _businessInfo;
            }
        }

        public override string BillFormId
        {
            get
            {
                // Derived from the metadata, so reading it loads BusinessInfo if that has not
                // happened yet.
                return BusinessInfo.GetForm().Id;
            }
        }

        public override Kingdee.BOS.Orm.DataEntity.DynamicObject BillDataObject
        {
            get
            {
                // Reading this loads the bill on first use.
                return this.BOSBill.ActiveObject;
            }
        }

        /// <summary>
        /// Maps names prefixed with "BOS_" to the command text that TypesContainer resolves to a
        /// function definition type; TryGetValue treats a key as a function only when its prefixed
        /// form is present here.
        /// </summary>
        public Dictionary<string, string> PythonFuncDefines { get; set; }

        private object tryGetFunctionValue(string key)
        {
            // Returns an empty string when the key is neither AVG nor a registered function.
            object value = "";
            // The definition receives the form metadata and the bill row through a dynamic object;
            // this local dic shadows the field of the same name, so the field is left untouched.
            ExpandoObject o = new ExpandoObject();
            IDictionary<string, object> dic = o;
            dic["ActiveInfo"] = this.BusinessInfo;
            dic["ActiveObject"] = this.BOSBill;
            if (key == "AVG")
            {
                value = new AVGFuncDefine().GetFunctionDefine(BOSContext, o).GetFuncDefine();
            }
            else if (PythonFuncDefines != null && PythonFuncDefines.ContainsKey("BOS_" + key))
            {
                string command = PythonFuncDefines["BOS_" + key];
                // The command text resolves to a type, and a new instance of it is created on
                // every call; the type must derive from AbstractFuncDefine.
                var funcType = TypesContainer.GetOrRegister(command);
                var fun = Activator.CreateInstance(funcType) as AbstractFuncDefine;
                value = fun.GetFunctionDefine(BOSContext, o).GetFuncDefine();
            }


            return value;
        }


        #endregion
    }
}
