/*
 * Caches the return values of proxied service methods marked with UseCacheAttribute.
 * PerformProceed needs that attribute on the implementation method and a Context argument,
 * collects (form id, value) pairs from parameters marked with BaseDataInfoAttribute, picks a cache
 * region, and builds a key from the class name, method name and every argument rendered as text. A
 * hit returns the stored value without calling the target, while a miss calls it and stores the
 * result tagged with form ids and formId_value pairs, which UseCacheManager matches when clearing.
 * Expression arguments are turned into condition text by a small resolver and hashed into the key.
 */
using Castle.DynamicProxy;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Kingdee.BOS.AOP
{
    using Expression = System.Linq.Expressions.Expression; // Kingdee.BOS.Expression (a namespace) would hide it

    public class UseCacheInterceptor : BaseInterceptor
    {
        public override Type AttributeType => typeof(UseCacheAttribute);
        protected override void PerformProceed(IInvocation invocation)
        {
            // cache and cacheKey stay unset unless a lookup is attempted, and that alone decides
            // whether the result is stored afterwards.
            IKCacheManager cache = null;
            string cacheKey = string.Empty;
            List<Tuple<string, string>> lstBaseDataInfo = new List<Tuple<string, string>>();
            // Without UseCacheAttribute on the invoked method, or without a Context argument, no
            // lookup happens and the call proceeds uncached below.
            UseCacheAttribute aspAttr = (GetFixAttribute(invocation) as UseCacheAttribute);
            if (aspAttr != null)
            {
                Context ctx = FindContext(invocation);
                if (ctx != null)
                {
                    lstBaseDataInfo = FindBaseDataInfo(invocation);
                    // Region and tags come from the form ids listed on the attribute plus those of
                    // the base data parameters.
                    HashSet<string> relyFormIds = GetRelyFormIds(aspAttr, lstBaseDataInfo);
                    // With no form id there is nothing to clear the entry by, so the method runs
                    // without caching.
                    if (relyFormIds.Count == 0)
                    {
                        base.PerformProceed(invocation);
                        return;
                    }
                    string region = string.Empty;
                    // Exactly one form id names the region, e.g. a method tied only to bd_material
                    // caches in region bd_material; two or more share the empty region, which
                    // UseCacheManager also clears.
                    if (relyFormIds.Count == 1)
                    {
                        region = relyFormIds.First();
                    }
                    cache = KCacheManagerFactory.Instance.GetCacheManager(region, ctx.GetAreaCacheKey());
                    // Key building can throw on unsupported expression arguments, and that happens
                    // before the target runs.
                    cacheKey = CustomCacheKey(invocation);
                    object cacheValue = cache.Get(cacheKey);
                    // A stored null reads as a miss, so a method returning null runs on every
                    // call.
                    if (cacheValue != null)
                    {
                        invocation.ReturnValue = cacheValue;
                        return;
                    }
                }
            }

            base.PerformProceed(invocation);

            // Set only when a lookup was attempted and missed; the uncached paths above leave
            // cache null.
            if (cache != null && !string.IsNullOrWhiteSpace(cacheKey))
            {
                // Tags are each attribute form id as given plus formId_value per base data pair,
                // e.g. ("bd_material","100") gives bd_material_100, matching the tags
                // UseCacheManager.ClearCache builds.
                List<string> lstCacheTags = GetCacheTags(aspAttr, lstBaseDataInfo);
                cache.Put(cacheKey, invocation.ReturnValue, lstCacheTags);
            }
        }

        /// <summary>
        /// Returns the first argument that is a Context, or null when none is passed.
        /// </summary>
        private Context FindContext(IInvocation invocation)
        {
            foreach (var args in invocation.Arguments)
            {
                if (args is Context)
                {
                    return (Context)args;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects (FormId, argument text) pairs for parameters marked with BaseDataInfoAttribute.
        /// A scalar gives one pair and an enumerable one pair per element; any other argument, null
        /// included, empties the whole list after logging, so caching then relies only on the
        /// attribute's form ids.
        /// </summary>
        private List<Tuple<string, string>> FindBaseDataInfo(IInvocation invocation)
        {
            MethodInfo callMethod = invocation.MethodInvocationTarget ?? invocation.Method;
            ParameterInfo[] allParameters = callMethod.GetParameters();
            List<ParameterInfo> hasATT = allParameters.Where(p => p.IsDefined(typeof(BaseDataInfoAttribute), true)).ToList();
            bool hasNotSupportSerializer = false;
            List<Tuple<string, string>> lstParaInfo = new List<Tuple<string, string>>();
            foreach (var local in hasATT)
            {
                var baseDataInfoAtt = local.GetCustomAttributes(typeof(BaseDataInfoAttribute), true).FirstOrDefault() as BaseDataInfoAttribute;
                if (baseDataInfoAtt != null)
                {
                    // Position indexes Arguments because the parameters come from the invoked
                    // method's own signature.
                    object obj = invocation.Arguments[local.Position];
                    // string is tested here so it is kept whole instead of being split into
                    // characters by the IEnumerable branch.
                    if (obj is ValueType || obj is string || obj is Nullable)
                    {
                        lstParaInfo.Add(new Tuple<string, string>(baseDataInfoAtt.FormId, Convert.ToString(obj)));
                        continue;
                    }
                    // e.g. a long[] holding 100 and 200 gives two pairs, with "100" and "200".
                    if (obj is IEnumerable)
                    {
                        IEnumerable ls = invocation.Arguments[local.Position] as IEnumerable;
                        foreach (var item in ls)
                        {
                            if (item is ValueType || item is string || item is Nullable)
                            {
                                lstParaInfo.Add(new Tuple<string, string>(baseDataInfoAtt.FormId, Convert.ToString(item)));
                            }
                            else
                            {
                                // This break leaves only the element loop; the flag still discards
                                // every pair once the outer loop ends.
                                hasNotSupportSerializer = true;
                                break;
                            }
                        }
                        continue;
                    }
                    else
                    {
                        // A null argument also lands here, since null matches none of the type
                        // tests above.
                        hasNotSupportSerializer = true;
                        break;
                    }
                }
            }
            // Dropping all pairs means no entry gets tagged with only part of an argument's
            // values.
            if (hasNotSupportSerializer)
            {
                var content = string.Format("{0}.{1}存在参数被标记了BaseDataInfoAttribute，但是缓存切面不支持，请关注。", invocation.TargetType.FullName, invocation.Method.Name);
                Logger.Info("AOP", content);
                lstParaInfo.Clear();
            }

            return lstParaInfo;
        }

        /// <summary>
        /// Merges non-blank form ids from the attribute and from the base data pairs into a set, so
        /// a form named twice counts once when the region is chosen.
        /// </summary>
        private static HashSet<string> GetRelyFormIds(UseCacheAttribute useCacheAttribute, List<Tuple<string, string>> lstBaseDataInfo)
        {
            HashSet<string> relyFormIds = new HashSet<string>();
            if (useCacheAttribute.FormIds != null && useCacheAttribute.FormIds.Length > 0)
            {
                foreach (var item in useCacheAttribute.FormIds)
                {
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }
                    relyFormIds.Add(item);
                }
            }
            if (lstBaseDataInfo != null && lstBaseDataInfo.Count > 0)
            {
                foreach (var i in lstBaseDataInfo)
                {
                    if (string.IsNullOrWhiteSpace(i.Item1))
                    {
                        continue;
                    }
                    relyFormIds.Add(i.Item1);
                }
            }

            return relyFormIds;
        }

        /// <summary>
        /// Unlike GetRelyFormIds, attribute form ids are kept unfiltered here and the list may hold
        /// duplicates.
        /// </summary>
        private static List<string> GetCacheTags(UseCacheAttribute useCacheAttribute, List<Tuple<string, string>> lstBaseDataInfo)
        {
            List<string> lstCacheTags = new List<string>();

            if (useCacheAttribute.FormIds != null && useCacheAttribute.FormIds.Length > 0)
            {
                lstCacheTags.AddRange(useCacheAttribute.FormIds);
            }
            if (lstBaseDataInfo != null && lstBaseDataInfo.Count > 0)
            {
                lstCacheTags.AddRange(
                    lstBaseDataInfo.Select(i => string.Format("{0}_{1}", i.Item1, i.Item2)));
            }

            return lstCacheTags;
        }

        /// <summary>
        /// Joins TargetType.Name, Method.Name and each argument's text with underscores. For
        /// example, target Svc, method Get and arguments rendering as A and 5 give "Svc_Get_A_5_",
        /// trimmed to "Svc_Get_A_5".
        /// </summary>
        private string CustomCacheKey(IInvocation invocation)
        {
            string invokeClsName = invocation.TargetType.Name;
            string invokeMtdName = invocation.Method.Name;
            List<string> argsValue = invocation.Arguments.Select(GetArgumentValue).ToList();
            StringBuilder sbKey = new StringBuilder();
            sbKey.AppendFormat("{0}_", invokeClsName);
            sbKey.AppendFormat("{0}_", invokeMtdName);
            foreach (var i in argsValue)
            {
                sbKey.AppendFormat("{0}_", i);
            }

            // Above 50 characters the untrimmed text, trailing underscore included, is hashed with
            // ToMD5String instead of trimmed.
            if (sbKey.Length > 50)
            {
                return sbKey.ToString().ToMD5String();
            }
            return sbKey.ToString().TrimEnd('_');
        }

        /// <summary>
        /// Renders one argument as key text; it recurses through enumerables, so nested collections
        /// are handled too.
        /// </summary>
        private static string GetArgumentValue(object arg)
        {
            // A Context contributes its area cache key, not its contents.
            if (arg is Context)
            {
                return ((Context)arg).GetAreaCacheKey();
            }
            else if (arg is DateTime || arg is DateTime?)
            {
                // Second precision: two DateTime values within the same second render alike. A
                // nullable DateTime with a value arrives boxed as DateTime, so the cast holds.
                return ((DateTime)arg).ToString("yyyyMMddHHmmss");
            }
            else if (arg is string || arg is ValueType || arg is Nullable)
            {
                // Reached only after the DateTime test, so dates use the fixed format instead of
                // culture-dependent Convert.ToString.
                return Convert.ToString(arg);
            }
            else if (arg is IEnumerable)
            {
                IEnumerable ls = arg as IEnumerable;
                StringBuilder sb = new StringBuilder();
                // Each element is prefixed with its length, so [1,23] and [12,3] produce different
                // key text.
                foreach (var item in ls)
                {
                    // Example: [1,23] renders "1:12:23" and [12,3] renders "2:121:3"; a null
                    // element renders "0:".
                    string part = GetArgumentValue(item);
                    sb.Append(part.Length).Append(':').Append(part);
                }

                return sb.ToString();
            }
            else if (arg != null)
            {
                if (arg is Expression)
                {
                    Expression ep = arg as Expression;
                    string conditions = Resolve(ep);

                    // Expressions are reduced to condition text by Resolve and hashed, so equal
                    // conditions with equal captured values map to the same key.
                    return conditions.ToMD5String();
                }
                if (arg.GetType().IsClass)
                {
                    // Other reference types are serialized with ObjectUtils.Serializer for their
                    // runtime type, then hashed.
                    return ObjectUtils.Serializer(arg.GetType(), arg).ToMD5String();
                }
                return string.Empty;
            }
            else
            {
                // null renders as empty text, so a null argument and an empty string give the same
                // key segment.
                return string.Empty;
            }
        }
        #region 表达式探测器
        /// <summary>
        /// 将lambda表达式解析成字符串
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private static string Resolve(Expression expression)
        {
            // A lambda is resolved through its body.
            if (expression is LambdaExpression)
            {
                LambdaExpression lambda = expression as LambdaExpression;
                expression = lambda.Body;
                return Resolve(expression);
            }
            else if (expression is BinaryExpression)
            {
                BinaryExpression body = expression as BinaryExpression;
                // A field compared to a literal, e.g. x.Id == 5, gives "Id=5" with no spaces.
                if (body.Left is MemberExpression && body.Right is ConstantExpression)
                {
                    return ResolveFunc(body.Left, body.Right, body.NodeType);
                }
                //linq to object by int[].Contains list集合： 
                else if (body.Left is MethodCallExpression && body.Right is ConstantExpression)
                {
                    // e.g. x.Tags.Count() > 2 reaches here and gives "len(Tags)>2".
                    object value = (body.Right as ConstantExpression).Value;
                    return ResolveLinqToObject(body.Left, value, body.NodeType);
                }
                //此种情况是合并其他条件后的情况，如： Id<2  && s.IsAval==true  //Id<3  ，需求左边为字段，右边为布尔变量或常量的才集成这里
                else if ((body.Left is MemberExpression && body.Right is MemberExpression) ||
                    (body.Left is MemberExpression && body.Right is UnaryExpression))
                {
                    // A right side on the lambda's own parameter has no value to evaluate, so its
                    // text enters the key.
                    if (IsParameterMember(body.Right))
                    {
                        // e.g. x.Id == x.ParentId gives "Id=x.ParentId".
                        return ResolveFunc(body.Left, Expression.Constant(body.Right.ToString()), body.NodeType);
                    }
                    // Otherwise the right side, e.g. a captured local, is compiled and run, so its
                    // current value enters the key instead of the variable name.
                    var exp1 = Expression.Lambda(body.Right);
                    var act1 = exp1.Compile();
                    var v1 = Expression.Constant(act1.DynamicInvoke(), body.Right.Type);
                    return ResolveFunc(body.Left, v1, body.NodeType);
                }
            }
            //Not这种情况，需要取相反值，如果是Not bool变量，则需要取相反值
            if (expression is UnaryExpression)
            {
                var body = expression as UnaryExpression;
                // Not over a call, e.g. !list.Contains(x.Id), is resolved with value false, giving
                // a "not in" or "not ... like" form.
                if (body.Operand is MethodCallExpression)
                {
                    return ResolveLinqToObject(body.Operand, false);
                }
                else if (body.Operand is MemberExpression && body.NodeType == ExpressionType.Not)
                {
                    // e.g. !x.IsAval gives "IsAval=False".
                    var ce = Expression.Constant(false);
                    return ResolveFunc(body.Operand, ce, ExpressionType.Equal);
                }
            }
            //如果表达式 只有一个变量，如： .Where(u => u.IsAval)，则直接取值比较等于true
            if (expression is MemberExpression && expression.NodeType == ExpressionType.MemberAccess)
            {
                // A bare boolean member, e.g. x.IsAval, gives "IsAval=True".
                var me = expression as MemberExpression;
                var ce = Expression.Constant(true);
                return ResolveFunc(me, ce, ExpressionType.Equal);
            }
            if (expression is MethodCallExpression)
            {
                // A bare call such as x.Name.Contains("ab") is read as true.
                var me = expression as MethodCallExpression;
                object value = true;
                return ResolveLinqToObject(me, value);
            }

            //到了这里，都是比较式了。
            var exbody = expression as BinaryExpression;
            // Anything not handled above that is not binary contributes empty text.
            if (exbody == null)
            {
                return string.Empty;
            }

            // Remaining binaries combine sub-conditions, e.g. x.Id < 3 && x.IsAval gives "(Id<3
            // and IsAval=True)".
            string tag = GetOperator(exbody.NodeType);

            string left = Resolve(exbody.Left);
            string right = Resolve(exbody.Right);

            string all = string.Format("({0} {1} {2})", left, tag, right);

            return all;
        }

        /// <summary>
        /// Maps node types to SQL-like operator text; And and AndAlso both give "and", and Or and
        /// OrElse both give "or".
        /// </summary>
        static string GetOperator(ExpressionType expressiontype)
        {
            switch (expressiontype)
            {
                case ExpressionType.And:
                    return "and";
                case ExpressionType.AndAlso:
                    return "and";
                case ExpressionType.Or:
                    return "or";
                case ExpressionType.OrElse:
                    return "or";
                case ExpressionType.Equal:
                    return "=";
                case ExpressionType.NotEqual:
                    return "<>";
                case ExpressionType.LessThan:
                    return "<";
                case ExpressionType.LessThanOrEqual:
                    return "<=";
                case ExpressionType.GreaterThan:
                    return ">";
                case ExpressionType.GreaterThanOrEqual:
                    return ">=";
                default:
                    // The exception ends the intercepted call, because the key is built before the
                    // target runs.
                    throw new Exception(string.Format("不支持{0}此种运算符查找！", expressiontype));
            }
        }

        /// <summary>
        /// Follows member accesses and conversions down to their root and returns true when that
        /// root is a lambda parameter, e.g. x.Parent.Id or (int)x.Code.
        /// </summary>
        private static bool IsParameterMember(Expression e)
        {
            while (e is MemberExpression || e is UnaryExpression)
            {
                e = e is MemberExpression ? ((MemberExpression)e).Expression : ((UnaryExpression)e).Operand;
            }
            return e is ParameterExpression;
        }

        /// <summary>
        /// Expects left to be a member and right a constant; the value is appended as its ToString
        /// text, and null becomes "null".
        /// </summary>
        static string ResolveFunc(Expression left, Expression right, ExpressionType expressiontype)
        {
            string name = (left as MemberExpression).Member.Name;
            object value = (right as ConstantExpression).Value;
            string oper = GetOperator(expressiontype);
            return name + oper + (value ?? "null");
        }
        /// <summary>
        /// Handles Contains, Count and LongCount; value is the truth value for Contains and the
        /// compared constant for the counts.
        /// </summary>
        static string ResolveLinqToObject(Expression expression, object value, ExpressionType? expressiontype = null)
        {
            var me = expression as MethodCallExpression;
            var m = me.Method.Name;  //方法名称
            switch (m)
            {
                case "Contains":
                    // An instance Contains, as on a string, becomes a like condition, while the
                    // static Enumerable form becomes an in condition.
                    if (me.Object != null)
                    {
                        return Convert.ToBoolean(value) ? Like(me) : "not " + Like(me);
                    }
                    return In(me, value);
                case "Count":
                    // The counts need the comparison operator, so they only resolve when reached
                    // through the binary branch.
                    return Len(me, value, expressiontype.Value);
                case "LongCount":
                    return Len(me, value, expressiontype.Value);
                default:
                    throw new Exception(string.Format("不支持{0}方法的查找！", m));
            }
        }
        /// <summary>
        /// For list.Contains(x.Id), the list is read from the closure field by reflection and its
        /// items are joined, giving "Id in (1,2,3)"; a false value gives "not in".
        /// </summary>
        private static string In(MethodCallExpression expression, object isTrue)
        {
            // Expects the list to be a captured closure field holding an enumerable of values.
            ConstantExpression ce1 = (expression.Arguments[0] as MemberExpression).Expression as ConstantExpression;
            MemberExpression me1 = expression.Arguments[1] as MemberExpression;
            FieldInfo[] x = ce1.Value.GetType().GetFields();
            FieldInfo fi = (expression.Arguments[0] as MemberExpression).Member as FieldInfo;
            IEnumerable obj = fi.GetValue((ce1.Value)) as IEnumerable;
            List<string> filed = new List<string>();
            foreach (var item in obj)
            {
                string itemName = item.ToString();
                filed.Add(itemName);
            }
            string fieldName = me1.Member.Name;
            var oper = "in";
            if (!Convert.ToBoolean(isTrue))
            {
                oper = " not in";
            }
            // Items use their ToString text, so the key changes whenever the list contents change.
            string name = string.Format("{0} {1} ({2})", fieldName, oper, (string.Join(",", filed)));
            return name;
        }
        private static string Like(MethodCallExpression expression)
        {
            var value = expression.Arguments[0];
            // The searched value is compiled and evaluated, so a captured variable contributes its
            // current value, e.g. "Name like %ab%".
            var exp = Expression.Lambda(value);
            var act = exp.Compile();
            var v = Expression.Constant(act.DynamicInvoke(), value.Type);
            string va = string.Format("%{0}%", v);
            string field = (expression.Object as MemberExpression).Member.Name;
            string name = string.Format("{0} like {1}", field, va);
            return name;

        }

        private static string Len(MethodCallExpression expression, object value, ExpressionType expressiontype)
        {

            object field = (expression.Arguments[0] as MemberExpression).Member.Name;
            string oper = GetOperator(expressiontype);
            // The field is the member passed as the first argument, i.e. the collection the count
            // is taken on.
            string name = string.Format("len({0}){1}{2}", field, oper, value.ToString());
            return name;
        }
        #endregion 
    }
}
