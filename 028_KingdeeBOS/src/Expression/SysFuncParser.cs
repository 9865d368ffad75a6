/*
 * Resolves system tokens such as "@userid" to method names and runs those methods by reflection on
 * one shared parser. GetSysFuncParser builds the single instance on first use, keeping that call's
 * context and filling two static tables. One table maps tokens to method names; the other maps
 * method names to an externally loaded class. Execte looks in the class table first and invokes
 * the method on a new instance of that type. Otherwise it looks up a non-public instance method of
 * this class by name, ignoring case. Each target receives the caller's argument array as its
 * single parameter.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Expression
{
    public class SysFuncParser
    {
        private SysFuncParser() { }

        /// <summary>
        /// Set once from the context passed on the first GetSysFuncParser call; GetUser and
        /// GetCurrentOrgId read from it.
        /// </summary>
        Context _context;
        private static Dictionary<string, string> m_mapMethods = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Maps method names to their implementing class, using the default case-sensitive
        /// comparer.
        /// </summary>
        private static Dictionary<string, SysFuncClass> m_mapClasses = new Dictionary<string, SysFuncClass>();
        public Dictionary<string, string> MapMethods { get { return m_mapMethods; } }

        /// <summary>
        /// 方法调用
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public object Execte(string methodName, params object[] parameters)
        {
            Type parseType;
            System.Reflection.MethodInfo method;
            // Names registered in the class table take precedence over this class's own methods.
            if (m_mapClasses.ContainsKey(methodName))
            {
                SysFuncClass _class;
                m_mapClasses.TryGetValue(methodName, out _class);
                //程序集内的 初始化type
                parseType = TypesContainer.GetOrRegister(_class.ParseClass);
                // The resolved type needs a public parameterless constructor; a new instance is
                // created on every call.
                object instance = Activator.CreateInstance(parseType);
                // GetMethod without binding flags finds only public methods, by exact name.
                method = parseType.GetMethod(methodName);
                if (method == null)
                    return null;
                // parameters is wrapped so the target receives the whole array as its one
                // argument.
                return method.Invoke(instance, new object[] { parameters });
            }
            
            parseType = this.GetType();
            // NonPublic with Instance finds the private Get methods below, and IgnoreCase lets
            // "getlongdate" resolve too. An unknown name returns null rather than throwing.
            method = parseType.GetMethod(methodName, (System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic| System.Reflection.BindingFlags.ExactBinding));
            if (method == null)
                return null;
            return method.Invoke(this, new object[] { parameters });
        }

        /// <summary>
        /// Uses double-checked locking on the volatile m_instance, so the tables are filled only
        /// once. m_instance is assigned last, so no thread sees it before the tables are ready.
        /// Later calls return the same instance and ignore their ctx.
        /// </summary>
        public static SysFuncParser GetSysFuncParser(Context ctx)
        {
            if (SysFuncParser.m_instance == null)
            {
                lock (typeof(SysFuncParser))
                {
                    if (SysFuncParser.m_instance == null)
                    {
                        SysFuncParser parser = new SysFuncParser();
                        parser._context = ctx;
                        m_mapMethods.Add("@currentlongdate", "GetLongDate");
                        m_mapMethods.Add("@currentshortdate", "GetShortDate");
                        m_mapMethods.Add("@maxdate", "GetMaxDate");
                        m_mapMethods.Add("@mindate", "GetMinDate");
                        m_mapMethods.Add("@userid", "GetUser");
                        m_mapMethods.Add("@currentorgid", "GetCurrentOrgId");
                        m_mapMethods.Add("@getstkclosedate", "GetStkCloseDate");
                        m_mapMethods.Add("@null", "GetNullValue");

                        // GetStkCloseDate is in both tables, so Execte reaches it through the
                        // external class, not through a method of this class.
                        m_mapClasses.Add("GetStkCloseDate", new SysFuncClass("GetStkCloseDate", "GetStkCloseDate", "IxbeNo.SCM.App.Core.CommonService,IxbeNo.SCM.App.Core"));
                        SysFuncParser.m_instance = parser;
                    }
                }
            }

            return SysFuncParser.m_instance;
        }
        private static volatile SysFuncParser m_instance = null;

        /// <summary>
        /// Returns the current local date and time; GetShortDate below returns today at midnight.
        /// </summary>
        private DateTime GetLongDate(params object[] parameters)
        {
            return DateTime.Now;
        }

        private DateTime GetShortDate(params object[] parameters)
        {
            return DateTime.Today;
        }

        private DateTime GetMaxDate(params object[] parameters)
        {
            return DateTime.MaxValue;
        }

        private DateTime GetMinDate(params object[] parameters)
        {
            return DateTime.MinValue;
        }

        private object GetUser(params object[] parameters)
        {
            return _context.UserId;
        }

        private object GetCurrentOrgId(params object[] parameters)
        {
            return _context.CurrentOrganizationInfo.ID;
        }

        /// <summary>
        /// Returns a Variant tagged None rather than null.
        /// </summary>
        private object GetNullValue(params object[] parameters)
        {
            return new Variant() { vt = ValueType.None };
        }

        private class SysFuncClass
        {
            public SysFuncClass(string key,string methodname,string parseclass)
            {
                this.Key = key;
                this.MethodName = methodname;
                this.ParseClass = parseclass;
            }

            public string Key { get; set; }
            public string MethodName { get; set; }
            public string ParseClass { get; set; }

        }
    }
}
