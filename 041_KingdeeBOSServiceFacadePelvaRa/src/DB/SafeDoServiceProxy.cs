/*
 * Wraps the remote SafeDoService as a client proxy. Each public method forwards its arguments, in
 * order, to the server operation of the same name through ExecuteService and returns the typed
 * result: an int, a bool or a DataSet. The id-based methods pass the id, SqlParam list and format
 * arguments straight through, except SafeDoByFormatArg3, which encodes its two format arguments
 * first. The dynamic methods make two calls in a fixed order: they encode the text and register it
 * through AddDynamicContent, then send only the returned key to the executing operation.
 */
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.DB
{
    public class SafeDoServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.DB.SafeDoService";
            }
        }

        /// <summary>
        /// Every call made through this instance gets the 20-minute limit, including both round
        /// trips of each dynamic method.
        /// </summary>
        public SafeDoServiceProxy()
        {
            this.TimeOut = TimeSpan.FromMinutes(20);//涉及动态表、临时表的处理等内存不易控制，置为20分钟
        }

        public int SafeDo(string id)
        {
            return this.ExecuteService<int>("SafeDo", new object[] { id});
        }

        public int SafeDoWithParams(string id, List<SqlParam> paramList)
        {
            // The whole SqlParam list travels as a single argument after the id, so it reaches
            // SafeDoWithParams as one list.
            return this.ExecuteService<int>("SafeDoWithParams", new object[] { id, paramList });
        }

        public int SafeDoByFormatArg(string id, string arg0)
        {
            return this.ExecuteService<int>("SafeDoByFormatArg", new object[] { id, arg0 });
        }

        public int SafeDoByFormatArg2(string id, string arg0, string arg1)
        {
            return this.ExecuteService<int>("SafeDoByFormatArg2", new object[] { id, arg0, arg1 });
        }

        public int SafeDoByFormatArg3(string id, string arg0, string arg1)
        {
            // Unlike SafeDoByFormatArg2, both format arguments pass through EncodeStr before
            // sending while the id stays plain, so the same arguments produce different payloads
            // in the two methods.
            return this.ExecuteService<int>("SafeDoByFormatArg3", new object[] { id, EncodeStr(arg0), EncodeStr(arg1) });
        }

        public DataSet SafeDoDataSet(string id)
        {
            return this.ExecuteService<DataSet>("SafeDoDataSet", new object[] { id });
        }

        public DataSet SafeDoDataSetWithParams(string id, List<SqlParam> paramList)
        {
            return this.ExecuteService<DataSet>("SafeDoDataSetWithParams", new object[] { id, paramList });
        }

        public DataSet SafeDoDataSetByFormatArg(string id, string arg0)
        {
            return this.ExecuteService<DataSet>("SafeDoDataSetByFormatArg", new object[] { id, arg0 });
        }

        public DataSet SafeDoDataSetByFormatArg2(string id, string arg0, string arg1)
        {
            return this.ExecuteService<DataSet>("SafeDoDataSetByFormatArg2", new object[] { id, arg0, arg1 });
        }

        public DataSet SafeDoDataSetWithParamsByFormatArg(string id, List<SqlParam> paramList, string arg0)
        {
            return this.ExecuteService<DataSet>("SafeDoDataSetWithParamsByFormatArg", new object[] { id, paramList, arg0 });
        }

        /// <summary>
        /// 动态执行,有注入风险
        /// </summary>
        /// <param name="dynContent"></param>
        /// <returns></returns>
        public int SafeDoDynamic(string dynContent)
        {
            // The raw text is never sent as is; only its encoded form goes to AddDynamicContent.
            dynContent = ObjectUtils.GetString(EncryptDecryptUtil.Encode(dynContent));
            // AddDynamicContent has to run first because SafeDoDynamic receives only the key it
            // returns, never the content itself.
            string uniqueCacheKey = ExecuteService<string>("AddDynamicContent", new object[] { dynContent });
            return this.ExecuteService<int>("SafeDoDynamic", new object[] { uniqueCacheKey });
        }

        /// <summary>
        /// 动态执行,有注入风险
        /// </summary>
        /// <param name="dynContent"></param>
        /// <returns></returns>
        public DataSet SafeDoDataSetDynamic(string dynContent)
        {
            dynContent = ObjectUtils.GetString(EncryptDecryptUtil.Encode(dynContent));
            string uniqueCacheKey = ExecuteService<string>("AddDynamicContent", new object[] { dynContent });
            return this.ExecuteService<DataSet>("SafeDoDataSetDynamic", new object[] { uniqueCacheKey });
        }
        // 分批返回数据
        public DataSet SafeDoPartDataSetDynamic(string dynContent, int partCount)
        {
            // This uses the same key exchange as SafeDoDynamic, with partCount forwarded unchanged
            // alongside the key.
            dynContent = ObjectUtils.GetString(EncryptDecryptUtil.Encode(dynContent));
            string uniqueCacheKey = ExecuteService<string>("AddDynamicContent", new object[] { dynContent });
            return this.ExecuteService<DataSet>("SafeDoPartDataSetDynamic", new object[] { uniqueCacheKey, partCount });
        }


        /// <summary>
        /// 格式化字符串，有注入风险，謹慎使用
        /// </summary>
        /// <param name="dynContent"></param>
        /// <returns></returns>
        public bool SafeXTDoDynamic(string dynContent, string strScriptName,string strAssertion, bool bDialect)
        {
            // Only dynContent is encoded; the script name, assertion and dialect flag reach
            // SafeXTDoDynamic exactly as given, next to the key.
            dynContent = ObjectUtils.GetString(EncryptDecryptUtil.Encode(dynContent));
            string uniqueCacheKey = ExecuteService<string>("AddDynamicContent", new object[] { dynContent });
            return this.ExecuteService<bool>("SafeXTDoDynamic", new object[] { uniqueCacheKey, strScriptName,strAssertion,bDialect});
        }

        public bool SafeCheckXTDoDynamic(string dynContent, string strScriptName, string strAssertion, bool bDialect, IllegalSqlCheckType[] sqlcheckTypes)
        {
            // The flow matches SafeXTDoDynamic, with the sqlcheckTypes array appended as a fifth
            // argument to SafeCheckXTDoDynamic.
            dynContent = ObjectUtils.GetString(EncryptDecryptUtil.Encode(dynContent));
            string uniqueCacheKey = ExecuteService<string>("AddDynamicContent", new object[] { dynContent });
            return this.ExecuteService<bool>("SafeCheckXTDoDynamic", new object[] { uniqueCacheKey, strScriptName, strAssertion, bDialect, sqlcheckTypes });
        }

        private string EncodeStr(string arg)
        {
            // Encode's result is turned into a string with ObjectUtils.GetString, the same
            // conversion the dynamic methods apply inline.
            return ObjectUtils.GetString(EncryptDecryptUtil.Encode(arg));
        }
    }
}
