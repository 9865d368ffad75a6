/*
 * Evaluates business formulas stored as XML expression trees against a variable context.
 * FormulaUtils parses the XML into KDExpressionDataItem nodes, validates their structure, and
 * passes them to a provider that builds script text and runs it. AbstractFormulaParserProvider
 * seeds a FormulaContext from bound handlers on its first initialization and routes every variable
 * read and write through its own lookup chain. Formula functions are registered by name in the
 * context, resolved at run time through the dynamic FormulaFunctionFactory, and instantiated by
 * reflection from "Type,Assembly" keys that are cached across calls.
 */
namespace Kingdee.BOS.Scripting
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  /// <summary>
  /// Holds named variables plus optional get and set callbacks; the callbacks are consulted before
  /// the local dictionary, so a bound host can take over all variable access.
  /// </summary>
  public class ExpressionContext : IDisposable
  {
    internal TryGetValueHandler GetFieldCallback;
    internal TrySetValueHandler SetFieldCallback;
    private Dictionary<string, object> _variableDictionary;

    /// <summary>
    /// Created lazily with a small capacity, so a context that only uses callbacks never allocates
    /// it.
    /// </summary>
    internal Dictionary<string, object> VariableDictionary => this._variableDictionary ?? (this._variableDictionary = new Dictionary<string, object>(4));

    /// <summary>
    /// Returns a snapshot array, so later Set calls do not change an array already handed out.
    /// </summary>
    public string[] VariableNames => ((IEnumerable<string>) this.VariableDictionary.Keys).ToArray<string>();

    public string ErrorTip { get; set; }

    /// <summary>
    /// Adds or overwrites the key and returns this context so calls can be chained; a null key
    /// makes the dictionary throw.
    /// </summary>
    public ExpressionContext Set(string key, object value)
    {
      this.VariableDictionary[key] = value;
      return this;
    }

    /// <summary>
    /// Declares the name with a null value, so a later TrySetValue on it succeeds even without a
    /// set callback.
    /// </summary>
    public ExpressionContext Set(string key) => this.Set(key, (object) null);

    /// <summary>
    /// Normalizes doubles whose text form decimal.TryParse rejects, then offers the value to the
    /// set callback and otherwise writes it only to an existing key.
    /// </summary>
    public virtual bool TrySetValue(string key, object newValue)
    {
      decimal result;
      // For example, 0.00001 prints as "1E-05", which TryParse rejects, so it is converted to
      // 0.00001m; a double such as 3.5 parses and stays a double.
      if (newValue != null && newValue.GetType() == typeof (double) && !decimal.TryParse(newValue.ToString(), out result))
      {
        try
        {
          newValue = (object) Convert.ToDecimal((double) newValue);
        }
        catch (OverflowException ex)
        {
          Log.Logger.Error("BOS.ExpressionContext.SetValue", string.Format("{0} double to decimal error", newValue), (Exception) ex);
        }
      }
      TrySetValueHandler setFieldCallback = this.SetFieldCallback;
      if (setFieldCallback != null && setFieldCallback(key, newValue))
        return true;
      // Without a callback that accepted the value, unknown names are refused rather than created,
      // so only names declared through Set can be assigned.
      if (!this.VariableDictionary.ContainsKey(key))
        return false;
      this.VariableDictionary[key] = newValue;
      return true;
    }

    /// <summary>
    /// Callback first, then the local dictionary; the null check avoids creating the dictionary
    /// just for a lookup.
    /// </summary>
    public virtual bool TryGetValue(string key, out object value)
    {
      TryGetValueHandler getFieldCallback = this.GetFieldCallback;
      if (getFieldCallback != null && getFieldCallback(key, out value) || this._variableDictionary != null && this._variableDictionary.TryGetValue(key, out value))
        return true;
      value = (object) null;
      return false;
    }

    public ExpressionContext BindGetField(TryGetValueHandler handler)
    {
      this.GetFieldCallback = handler;
      return this;
    }

    public ExpressionContext BindSetField(TrySetValueHandler handler)
    {
      this.SetFieldCallback = handler;
      return this;
    }

    /// <summary>
    /// Only drops the callbacks so the context no longer holds the provider; declared variables
    /// stay in place.
    /// </summary>
    public void Dispose()
    {
      this.GetFieldCallback = (TryGetValueHandler) null;
      this.SetFieldCallback = (TrySetValueHandler) null;
    }
  }
}

namespace Kingdee.BOS.Formula
{
  using Kingdee.BOS.Scripting;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Adds a per-context function registry and custom parameters to the variable store;
  /// FormulaFunctionFactory reads FunctionDictionary to resolve function names.
  /// </summary>
  public class FormulaContext : ExpressionContext
  {
    internal Dictionary<string, IFormulaFunction> FunctionDictionary;
    internal FormulaCustomParams CustomParamsStruct;

    public FormulaContext()
    {
      this.FunctionDictionary = new Dictionary<string, IFormulaFunction>();
      this.CustomParamsStruct = new FormulaCustomParams();
    }

    public FormulaCustomParams CustomParams => this.CustomParamsStruct;

    /// <summary>
    /// Registering the same key again replaces the earlier function.
    /// </summary>
    public void RegisterFunctions(string key, IFormulaFunction funcMeta) => this.FunctionDictionary[key] = funcMeta;
  }
}

namespace Kingdee.BOS.Formula
{
  using System.Collections.Generic;

  /// <summary>
  /// Base for formula functions; the factory assigns Contex just before each GetFunction call, so
  /// an implementation can read the current variables there.
  /// </summary>
  public abstract class AbstractFormulaFunction : IFormulaFunction, ISelfCreatable
  {
    public virtual string Category { get; set; }

    public virtual string FunctionName { get; set; }

    public virtual string Assembly { get; set; }

    public FormulaContext Contex { get; set; }

    public List<IFormulaFunctionParameter> Parameters { get; set; }

    public abstract string GetCacheKey(string funcName);

    /// <summary>
    /// Returns the callable for the given name; the base returns null, so subclasses must override
    /// it to expose anything.
    /// </summary>
    public virtual object GetFunction(string funcName) => (object) null;

    public abstract IFormulaFunction CreateNewInstance();
  }
}

namespace Kingdee.BOS.Formula
{
  using Kingdee.BOS.Scripting;
  using System;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;

  /// <summary>
  /// Base provider that wires a FormulaContext to host-supplied handlers; each Get method falls
  /// back to an empty collection when its handler is unbound.
  /// </summary>
  public abstract class AbstractFormulaParserProvider : IFormulaParserProvider
  {
    internal static Regex FunctionRegex = new Regex("\\b(\\w{1,})\\b\\(", RegexOptions.Singleline);
    /// <summary>
    /// Matches word tokens that are not directly followed by "(", so function names are excluded
    /// from dependencies.
    /// </summary>
    internal static Regex DepItemReg = new Regex("(?!\")(?!')\\b(\\w{1,})\\b(?!\")(?!')(?!\\()");
    internal static Regex NumberReg = new Regex("\\b\\d{1,}\\b");
    internal FormulaContext _ctx;
    internal bool _ctxInited;
    internal FormulaFunctionFactory _funcFactory;
    /// <summary>
    /// Records every value written during evaluation; GetFieldValue reads it back after items and
    /// private variables.
    /// </summary>
    private Dictionary<string, object> _calcResult;

    protected Dictionary<string, object> CalcResult => this._calcResult ?? (this._calcResult = new Dictionary<string, object>());

    internal Func<List<string>> GetItemsHandler { get; set; }

    internal Func<Dictionary<string, object>> GetItemsValueHandler { get; set; }

    internal Func<List<string>> GetPrivateVarsHandler { get; set; }

    internal Func<Dictionary<string, object>> GetPrivateVarsValueHandler { get; set; }

    internal Func<IFormulaParserProvider, Dictionary<string, IFormulaFunction>> GetFunctionsHandler { get; set; }

    internal Action<string, object> SetFieldValueHandler { get; set; }

    internal Func<string, object> GetFieldValueHandler { get; set; }

    public FormulaCustomParams CustomParams => this._ctx.CustomParams;

    public FormulaContext Context => this._ctx;

    /// <summary>
    /// The factory shares the same context, so functions registered during InitContext are visible
    /// to it.
    /// </summary>
    protected AbstractFormulaParserProvider()
    {
      this._ctx = new FormulaContext();
      this._funcFactory = new FormulaFunctionFactory() { Contex = this._ctx };
    }

    /// <summary>
    /// Runs once per provider; after the first call, later changes to the bound handlers are not
    /// reflected in the context.
    /// </summary>
    protected virtual void InitContext()
    {
      if (this._ctxInited)
        return;
      object obj;
      FormulaContext ctx = this._ctx;
      // These callbacks always report success, so after binding, the context's own dictionary is
      // never read or written through TryGetValue or TrySetValue.
      ctx.BindGetField(new TryGetValueHandler(this.TryGetFieldValue));
      ctx.BindSetField(new TrySetValueHandler(this.TrySetFieldValue));
      Dictionary<string, object> itemsValue = this.GetItemsValue();
      foreach (string itemIndex in this.GetItems())
      {
        if (itemsValue.TryGetValue(itemIndex, out obj))
          ctx.Set(itemIndex, obj);
        else
          ctx.Set(itemIndex);
      }
      Dictionary<string, object> privateVarsValue = this.GetPrivateVarsValue();
      // Private variables are applied after items, so a name present in both ends up with the
      // private variable's value in the context.
      foreach (string privateVar in this.GetPrivateVars())
      {
        if (privateVarsValue.TryGetValue(privateVar, out obj))
          ctx.Set(privateVar, obj);
        else
          ctx.Set(privateVar);
      }
      foreach (KeyValuePair<string, IFormulaFunction> function in this.GetFunctions())
        ctx.RegisterFunctions(function.Key, function.Value);
      this._ctxInited = true;
    }

    /// <summary>
    /// Always returns true, so the context treats every name as assignable, including undeclared
    /// ones.
    /// </summary>
    private bool TrySetFieldValue(string key, object value)
    {
      this.SetFieldValue(key, value);
      return true;
    }

    private bool TryGetFieldValue(string key, out object value)
    {
      value = this.GetFieldValue(key);
      return true;
    }

    /// <summary>
    /// The host handler is notified first and the value is then kept in CalcResult so it can be
    /// read back during the same evaluation.
    /// </summary>
    protected virtual void SetFieldValue(string key, object value)
    {
      if (this.SetFieldValueHandler != null)
        this.SetFieldValueHandler(key, value);
      this.CalcResult[key] = value;
    }

    /// <summary>
    /// Lookup order is item values, private variable values, CalcResult, then the host handler;
    /// each call invokes the value handlers again, and an unknown name with no handler yields null.
    /// </summary>
    protected virtual object GetFieldValue(string key)
    {
      object obj;
      if (!this.GetItemsValue().TryGetValue(key, out obj) && !this.GetPrivateVarsValue().TryGetValue(key, out obj) && !this.CalcResult.TryGetValue(key, out obj) && this.GetFieldValueHandler != null)
        obj = this.GetFieldValueHandler(key);
      return obj;
    }

    public virtual List<string> GetItems() => this.GetItemsHandler != null ? this.GetItemsHandler() : new List<string>();

    public virtual Dictionary<string, object> GetItemsValue() => this.GetItemsValueHandler != null ? this.GetItemsValueHandler() : new Dictionary<string, object>();

    public virtual List<string> GetPrivateVars() => this.GetPrivateVarsHandler != null ? this.GetPrivateVarsHandler() : new List<string>();

    public virtual Dictionary<string, object> GetPrivateVarsValue() => this.GetPrivateVarsValueHandler != null ? this.GetPrivateVarsValueHandler() : new Dictionary<string, object>();

    public virtual Dictionary<string, IFormulaFunction> GetFunctions() => this.GetFunctionsHandler != null ? this.GetFunctionsHandler((IFormulaParserProvider) this) : new Dictionary<string, IFormulaFunction>();

    public virtual string GetFormulaText(IList<KDExpressionDataItem> formulaStruct) => string.Empty;

    public virtual string Check(string script) => (string) null;

    /// <summary>
    /// Collects distinct non-numeric identifiers in first-seen order; for "a + b * 2 + max(a)" the
    /// result is a, b, since 2 is numeric, max precedes "(", and the second a is a duplicate.
    /// </summary>
    public virtual List<string> GetDependenceItems(string script)
    {
      List<string> dependenceItems = new List<string>();
      for (Match match = AbstractFormulaParserProvider.DepItemReg.Match(script); match.Success; match = match.NextMatch())
      {
        if (!AbstractFormulaParserProvider.NumberReg.IsMatch(match.Value) && !dependenceItems.Contains(match.Value))
          dependenceItems.Add(match.Value);
      }
      return dependenceItems;
    }

    public virtual Dictionary<string, List<IFormulaFunctionParameter>> GetDependenceFunctions(
      string script)
    {
      return new Dictionary<string, List<IFormulaFunctionParameter>>();
    }

    public virtual Dictionary<string, object> Excute(string script) => new Dictionary<string, object>();

    public void BindGetItems(Func<List<string>> handler) => this.GetItemsHandler = handler;

    public void BindGetItemsValue(Func<Dictionary<string, object>> handler) => this.GetItemsValueHandler = handler;

    public void BindGetPrivateVars(Func<List<string>> handler) => this.GetPrivateVarsHandler = handler;

    public void BindGetPrivateVarsValue(Func<Dictionary<string, object>> handler) => this.GetPrivateVarsValueHandler = handler;

    public void BindGetFunctions(
      Func<IFormulaParserProvider, Dictionary<string, IFormulaFunction>> handler)
    {
      this.GetFunctionsHandler = handler;
    }

    public void BindSetField(Action<string, object> handler) => this.SetFieldValueHandler = handler;

    public void BindGetField(Func<string, object> handler) => this.GetFieldValueHandler = handler;
  }
}

namespace Kingdee.BOS.Formula
{
  public class CommonFormulaFunction : AbstractFormulaFunction
  {
    public override IFormulaFunction CreateNewInstance() => (IFormulaFunction) this;

    public override string GetCacheKey(string funcName) => "";
  }
}

namespace Kingdee.BOS.Formula
{
  using Kingdee.BOS.Resource;
  using System.Dynamic;

  public class FormulaFunctionFactory : DynamicObject
  {
    public FormulaContext Contex { get; set; }

    public override bool TryGetMember(GetMemberBinder binder, out object result)
    {
      if (this.Contex == null)
        throw new KDException("", string.Format(ResManager.LoadKDString("函数{0}运行时上下文没有初始化!", "002016030001096", SubSystemType.MetaData), (object) binder.Name));
      IFormulaFunction formulaFunction;
      if (this.Contex.FunctionDictionary.TryGetValue(binder.Name, out formulaFunction))
      {
        formulaFunction.Contex = this.Contex;
        result = formulaFunction.GetFunction(binder.Name);
        return true;
      }
      throw new KDException("", string.Format(ResManager.LoadKDString("没有找到函数{0}注册信息!", "002016030001099", SubSystemType.MetaData), (object) binder.Name));
    }
  }
}

namespace Kingdee.BOS.Formula
{
  using Kingdee.BOS.Resource;
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Runtime.Remoting;
  using System.Text;
  using System.Xml;
  using System.Xml.Linq;

  /// <summary>
  /// Static entry points that parse formula XML and create function components from "Type,Assembly"
  /// keys through a lock-guarded cache.
  /// </summary>
  public class FormulaUtils
  {
    private static Dictionary<string, ISelfCreatable> _selfCreateLib = new Dictionary<string, ISelfCreatable>();
    private static object lockObj = new object();

    protected static IList<KDExpressionDataItem> ParserXmlFormlaDisplay(string xml) => FormulaUtils.ParserXmlFormla(xml, "FormulaDisplay");

    /// <summary>
    /// Looks only at direct child elements of the root with the given name; if several match, the
    /// last one wins, and if none match, null is returned.
    /// </summary>
    protected static IList<KDExpressionDataItem> ParserXmlFormla(string xml, string nodeName = "Formula")
    {
      List<KDExpressionDataItem> expressionDataItemList = (List<KDExpressionDataItem>) null;
      XElement xelement1 = XElement.Parse(xml);
      foreach (XNode node1 in xelement1.Nodes())
      {
        if (node1.NodeType == XmlNodeType.Element)
        {
          XElement xelement2 = node1 as XElement;
          if (xelement2 != null && xelement2.Name.LocalName == nodeName)
          {
            expressionDataItemList = new List<KDExpressionDataItem>();
            foreach (XNode node2 in xelement2.Nodes())
            {
              if (node2 is XElement xelement3)
                expressionDataItemList.Add(FormulaUtils.ParserXmlFormalItem(xelement3));
            }
          }
        }
      }
      return (IList<KDExpressionDataItem>) expressionDataItemList;
    }

    /// <summary>
    /// Maps each child element to the KDExpressionDataItem property of the same name; "Children"
    /// recurses into a list, other names receive the element's text, and unknown names are ignored.
    /// </summary>
    protected static KDExpressionDataItem ParserXmlFormalItem(XElement item)
    {
      Type type = typeof (KDExpressionDataItem);
      KDExpressionDataItem instance = new KDExpressionDataItem();
      foreach (XNode node1 in item.Nodes())
      {
        if (node1 is XElement xelement1)
        {
          if (xelement1.Name.LocalName == "Children")
          {
            List<KDExpressionDataItem> expressionDataItemList = new List<KDExpressionDataItem>();
            foreach (XNode node2 in xelement1.Nodes())
            {
              if (node2 is XElement xelement2)
                expressionDataItemList.Add(FormulaUtils.ParserXmlFormalItem(xelement2));
            }
            PropertyInfo property = type.GetProperty(xelement1.Name.LocalName);
            if (property != (PropertyInfo) null)
              property.SetValue((object) instance, (object) expressionDataItemList, (object[]) null);
          }
          else
          {
            PropertyInfo property = type.GetProperty(xelement1.Name.LocalName);
            if (property != (PropertyInfo) null)
              property.SetValue((object) instance, (object) xelement1.Value, (object[]) null);
          }
        }
      }
      return instance;
    }

    /// <summary>
    /// Provider checking runs only when the structural check of the XML model found nothing, so
    /// structural errors are reported without building script text.
    /// </summary>
    public static string Check(string xml, IFormulaParserProvider provider)
    {
      string str = "";
      IList<KDExpressionDataItem> model = FormulaUtils.ParserXmlFormla(xml);
      string formulaModel = FormulaUtils.CheckFormulaModel(model);
      if (string.IsNullOrWhiteSpace(formulaModel))
      {
        string formulaText = provider.GetFormulaText(model);
        formulaModel = provider.Check(formulaText);
      }
      return formulaModel;
    }

    /// <summary>
    /// Numbers nodes in depth-first order starting at 1; for two top-level items where the first
    /// has one child, the first is 1, its child 2, and the second item 3.
    /// </summary>
    private static string CheckFormulaModel(IList<KDExpressionDataItem> model)
    {
      StringBuilder stringBuilder = new StringBuilder();
      string str = "";
      int baseLine = 0;
      foreach (KDExpressionDataItem kdExpressionDataItem in (IEnumerable<KDExpressionDataItem>) model)
      {
        ++baseLine;
        str = kdExpressionDataItem.Check(ref baseLine);
        if (!string.IsNullOrWhiteSpace(str))
          stringBuilder.Append(str);
      }
      return stringBuilder.ToString();
    }

    public static Dictionary<string, object> Excute(
      Context ctx,
      string xml,
      IFormulaParserProvider provider)
    {
      return provider.Excute(FormulaUtils.GetFormulaText(xml, provider));
    }

    public static string GetFormulaText(string xml, IFormulaParserProvider provider) => provider.GetFormulaText(FormulaUtils.ParserXmlFormla(xml));

    public static string GetFormulaDisplayText(
      string xml,
      IFormulaParserProvider provider)
    {
      return provider.GetFormulaText(FormulaUtils.ParserXmlFormlaDisplay(xml));
    }

    /// <summary>
    /// The key argument is not used; every call asks IronPythonFormulaProvider for a provider.
    /// </summary>
    public static IFormulaParserProvider GetProvider(string key = "") => (IFormulaParserProvider) IronPythonFormulaProvider.Create();

    /// <summary>
    /// Caches one prototype per key and returns CreateNewInstance from it; the lock is released
    /// during reflection, so two threads may both build a prototype, but only the first is stored.
    /// </summary>
    public static T GetSelfCreatableObject<T>(string asmKey)
    {
      ISelfCreatable selfCreatable;
      lock (FormulaUtils.lockObj)
      {
        if (FormulaUtils._selfCreateLib.TryGetValue(asmKey, out selfCreatable))
          return (T) (object) selfCreatable.CreateNewInstance();
      }
      object targetObject = (object) FormulaUtils.GetTargetObject<ISelfCreatable>(asmKey);
      lock (FormulaUtils.lockObj)
      {
        if (!FormulaUtils._selfCreateLib.ContainsKey(asmKey))
          FormulaUtils._selfCreateLib[asmKey] = (ISelfCreatable) targetObject;
      }
      return (T) (object) ((ISelfCreatable) targetObject).CreateNewInstance();
    }

    public static T GetTargetObject<T>(string asmKey)
    {
      object reflectObject = FormulaUtils.GetReflectObject(asmKey);
      return reflectObject != null ? (T) reflectObject : default (T);
    }

    /// <summary>
    /// Only the first two comma-separated parts are used, as type name and assembly name; if either
    /// is missing or blank, a registration error is thrown.
    /// </summary>
    private static object GetReflectObject(string asmKey)
    {
      string[] strArray = asmKey.Split(',');
      string typeName = strArray[0];
      string assemblyName = strArray.Length > 1 ? strArray[1] : "";
      object reflectObject = (object) null;
      if (!string.IsNullOrWhiteSpace(assemblyName) && !string.IsNullOrWhiteSpace(typeName))
      {
        try
        {
          ObjectHandle objectHandle = Activator.CreateInstance(assemblyName, typeName);
          if (objectHandle != null)
            reflectObject = Activator.CreateInstance(assemblyName, typeName).Unwrap();
          if (reflectObject == null)
            throw new KDException("FormulaUtils.GetTargetObject()", ResManager.LoadKDString("函数组件创建失败，请检查是否存在该组件！", "002016030001090", SubSystemType.MetaData));
        }
        catch (Exception)
        {
          throw new KDException("FormulaUtils.GetTargetObject()", ResManager.LoadKDString("函数组件创建失败，请检查是否存在该组件！", "002016030001090", SubSystemType.MetaData));
        }
      }
      else
        throw new KDException("FormulaUtils.GetTargetObject()", ResManager.LoadKDString("函数组件注册信息错误！", "002016030001093", SubSystemType.MetaData));
      if (reflectObject == null)
        throw new KDException("FormulaUtils.GetTargetObject()", ResManager.LoadKDString("函数组件创建失败，请检查是否存在该组件！", "002016030001090", SubSystemType.MetaData));
      return reflectObject;
    }
  }
}

namespace Kingdee.BOS.Formula
{
  using System;

  public class CommonFunctionParameter : IFormulaFunctionParameter
  {
    public string Name { get; set; }

    public Type DataType { get; set; }

    public int Type { get; set; }

    public object Value { get; set; }
  }
}

namespace Kingdee.BOS.Formula
{
  using Kingdee.BOS.Resource;
  using System;
  using System.Collections.Generic;
  using System.Text;
  using System.Text.RegularExpressions;

  /// <summary>
  /// One node of a formula tree as parsed from XML; Check walks the node and its children and
  /// reports errors prefixed with their depth-first number.
  /// </summary>
  [Serializable]
  public class KDExpressionDataItem
  {
    /// <summary>
    /// Used to reject branch keywords inside a node's data text.
    /// </summary>
    private static Regex ExpNodeRegex = new Regex("\\b(if)|(elseif)|(then)|(else)\\b", RegexOptions.Singleline);
    /// <summary>
    /// Requires at least one character on each side of "=", so "x = 1" passes and "= 1" fails.
    /// </summary>
    private static Regex ExpEqualRegex = new Regex("[\\S,\\s]{1,}(\\=)[\\S,\\s]{1,}", RegexOptions.Singleline);
    private static Regex ExpLogicRegex = new Regex("[\\S,\\s]{1,}[\\>\\=\\<][\\S,\\s]{1,}", RegexOptions.Singleline);

    public string Id { get; set; }

    public string ParentId { get; set; }

    public string ExpNodeData { get; set; }

    public string ExpDescription { get; set; }

    public string ExpData { get; set; }

    public List<KDExpressionDataItem> Children { get; set; }

    /// <summary>
    /// baseLine is shared by reference, so numbering continues across siblings and back into the
    /// caller; each child advances it before it is checked.
    /// </summary>
    public string Check(ref int baseLine)
    {
      StringBuilder stringBuilder = new StringBuilder();
      string msg = "";
      if (!KDExpressionDataItem.CheckExpression(this.ExpNodeData, this.ExpData, out msg))
        stringBuilder.Append(baseLine.ToString() + ":" + msg + ";");
      foreach (KDExpressionDataItem child in this.Children)
      {
        ++baseLine;
        msg = child.Check(ref baseLine);
        if (!string.IsNullOrWhiteSpace(msg))
          stringBuilder.Append(msg);
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Applies the keyword check to every node, then the assignment rule or the comparison rule
    /// depending on the node type; msg keeps only the last failing rule's message.
    /// </summary>
    public static bool CheckExpression(string expNode, string expData, out string msg)
    {
      bool flag = true;
      string str = string.IsNullOrWhiteSpace(expData) ? "" : expData;
      msg = "";
      Regex expNodeRegex = KDExpressionDataItem.ExpNodeRegex;
      if (expNodeRegex.IsMatch(str))
      {
        msg = ResManager.LoadKDString("不能存在逻辑判断关键字", "002016030001081", SubSystemType.MetaData);
        flag = false;
      }
      // expNode is matched case-insensitively inside the comma-delimited list; an empty expNode
      // returns index 0 and so skips both rules.
      if (",then,sentence,".IndexOf(expNode, StringComparison.OrdinalIgnoreCase) > 0)
      {
        expNodeRegex = KDExpressionDataItem.ExpEqualRegex;
        // Splits on each '\r' and each '\n', so every resulting line must contain an assignment of
        // its own.
        string[] strArray = str.Split("\r\n".ToCharArray());
        for (int startIndex = 0; startIndex < strArray.Length; ++startIndex)
        {
          if (!expNodeRegex.IsMatch(strArray[startIndex]))
          {
            msg = ResManager.LoadKDString("缺少左值或者右值", "002016030001084", SubSystemType.MetaData);
            flag = false;
          }
        }
      }
      else if (",if,elif,".IndexOf(expNode, StringComparison.OrdinalIgnoreCase) > 0)
      {
        // The whole text must contain one of >, = or < with text on both sides, so "a>b" passes
        // and "a" fails.
        expNodeRegex = KDExpressionDataItem.ExpLogicRegex;
        if (!expNodeRegex.IsMatch(str))
        {
          msg = ResManager.LoadKDString("逻辑表达式不合法", "002016030001087", SubSystemType.MetaData);
          flag = false;
        }
      }
      return flag;
    }
  }
}
