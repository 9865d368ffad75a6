/*
 * Forwards metadata, SQL-script and business-object check-out requests to a remote SQL script
 * service, with one method per remote operation, each packing its arguments in order into an
 * object array for ExecuteService. Many methods first read EnabledInputKingdeeXML. When it is
 * false they build a SQLScriptServiceV9Proxy, prepare it with InitProxyPara and hand the call over
 * unchanged; otherwise they call the service directly. On the direct path, SQL text, script
 * content and stored-procedure text first go through the private EncryptUtil, which DES-encrypts
 * the text and returns it as Base64. The script-running methods unpack a reply dictionary into a
 * boolean result and an out message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Metadata
{
    public class SQLScriptServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Identifies the remote service whose operations are named by every ExecuteService call in
        /// this class.
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Metadata.SQLScriptService"; }
        }

        public SQLScriptServiceProxy()
        {
            // TimeSpan(0, 20, 0) is 0 hours, 20 minutes and 0 seconds, set as this proxy's time
            // limit for the long-running generation and script calls below.
            this.TimeOut = new TimeSpan(0, 20, 0);
        }

        public Dictionary<string, string> GenInsertSQLScript(string dbType, string strTableName, OQLFilter oFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
        {
            // When the flag is false the V9 proxy handles the request and its result is returned
            // as is, so the direct call below runs only when the flag is true.
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                // The new proxy is passed to InitProxyPara before use; the same three-step
                // hand-over recurs in every method here that checks the flag.
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.GenInsertSQLScript(dbType, strTableName, oFilter, strOder, strDesc, strFieldList, dctNoOutFields);
            }
            // The array holds the seven arguments in parameter order, and dctNoOutFields travels
            // as one element like the rest.
            return this.ExecuteService<Dictionary<string, string>>("GenInsertSQLScript", new object[7]
            {
        (object) dbType,
        (object) strTableName,
        (object) oFilter,
        (object) strOder,
        (object) strDesc,
        (object) strFieldList,
        (object) dctNoOutFields
            });
        }

        /// <summary>
        /// Same dispatch and argument layout as GenInsertSQLScript, differing only in the operation
        /// name.
        /// </summary>
        public Dictionary<string, string> GenUpdateSQLScript(string dbType, string strTableName, OQLFilter oFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.GenUpdateSQLScript(dbType, strTableName, oFilter, strOder, strDesc, strFieldList, dctNoOutFields);
            }
            return this.ExecuteService<Dictionary<string, string>>("GenUpdateSQLScript", new object[7]
            {
        (object) dbType,
        (object) strTableName,
        (object) oFilter,
        (object) strOder,
        (object) strDesc,
        (object) strFieldList,
        (object) dctNoOutFields
            });
        }

        /// <summary>
        /// There is no V9 fallback here; this always calls the service directly, whatever
        /// EnabledInputKingdeeXML holds.
        /// </summary>
        public string GetBusinessDataXMLScript(string type, object param)
        {
            return this.ExecuteService<string>("GetBusinessDataXMLScript", new object[2]
            {
        (object) type,
        (object) param
            });
        }

        public Dictionary<string, string> GetBusinessObjectMetaData(string strBusinessObjectID, params int[] localeIDs)
        {
            // localeIDs is packed as a single element, so the whole int array reaches the service
            // as one argument; called with no locale IDs, C# supplies an empty array rather than
            // null.
            return this.ExecuteService<Dictionary<string, string>>("GetBusinessObjectMetaData", new object[2]
            {
        (object) strBusinessObjectID,
        (object) localeIDs
            });
        }

        /// <summary>
        /// 按区域获取业务对象的元数据信息
        /// </summary>
        /// <param name="dataCenterID"></param>
        /// <param name="strBusinessObjectID"></param>
        /// <param name="localeIDs"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetBusinessObjectMetaDataByDC(string dataCenterID, string strBusinessObjectID, params int[] localeIDs)
        {
            return this.ExecuteService<Dictionary<string, string>>("GetBusinessObjectMetaDataByDC", new object[3]
            {
        (object) dataCenterID,
        (object) strBusinessObjectID,
        (object) localeIDs
            });
        }

        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoWithParams方法，通过传递SQL编码方式执行。")]
        public string Execute(string strSQL, List<SqlParam> paramList)
        {
            // On the V9 path strSQL is handed over unencoded; only the direct path below encodes
            // it.
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.Execute(strSQL, paramList);
            }
            // Encode returns an object whose ToString is the Base64 cipher text, or the exception
            // message if encryption failed.
            strSQL = EncryptUtil.Encode((object)strSQL).ToString();
            // The service replies with an int, which is returned as its decimal string, for
            // example 3 becomes "3".
            return this.ExecuteService<int>("Execute", new object[2]
            {
        (object) strSQL,
        (object) paramList
            }).ToString();
        }

        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoWithParams方法，通过传递SQL编码方式执行。")]
        public string ExecuteSafe(string strSQL, List<SqlParam> paramList, IllegalSqlCheckType[] sqlcheckTypes)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.ExecuteSafe(strSQL, paramList, sqlcheckTypes);
            }
            strSQL = EncryptUtil.Encode((object)strSQL).ToString();
            // Only the SQL text is encoded; paramList and sqlcheckTypes are passed untouched.
            return this.ExecuteService<int>("ExecuteSafe", new object[3]
            {
        (object) strSQL,
        (object) paramList,
        (object) sqlcheckTypes
            }).ToString();
        }

        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoDataSetWithParams方法，通过传递SQL编码方式执行。")]
        public DataSet ExecuteDataSet(string strSQL)
        {
            // There is no flag check here: the SQL is always encoded and sent directly, never
            // through the V9 proxy.
            strSQL = EncryptUtil.Encode((object)strSQL).ToString();
            return this.ExecuteService<DataSet>("ExecuteDataSet", new object[1]
            {
        (object) strSQL
            });
        }

        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoDataSetWithParams方法，通过传递SQL编码方式执行。")]
        public DataSet ExecuteDataSetSafe(string strSQL, IllegalSqlCheckType[] sqlcheckTypes)
        {
            strSQL = EncryptUtil.Encode((object)strSQL).ToString();
            return this.ExecuteService<DataSet>("ExecuteDataSetSafe", new object[2]
            {
        (object) strSQL,
        (object) sqlcheckTypes
            });
        }

        public Dictionary<string, object> CheckOutBusinessObject(string strBusinessObjectID, string strUser)
        {
            return this.ExecuteService<Dictionary<string, object>>("CheckOutBusinessObject", new object[2]
            {
        (object) strBusinessObjectID,
        (object) strUser
            });
        }

        public void CheckInBusinessObject(string strBusinessObjectID)
        {
            // The string reply is discarded; the call is made only for its effect on the service.
            this.ExecuteService<string>("CheckInBusinessObject", new object[1]
            {
        (object) strBusinessObjectID
            });
        }

        /// <summary>
        /// 该特性友互数据库中获取以检出业务对象
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strUser"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetAllCheckedOutBusinessObjects(string strSubSysID, string strUser)
        {
            return this.ExecuteService<Dictionary<string, int>>("GetAllCheckedOutBusinessObjects", new object[2]
            {
        (object) strSubSysID,
        (object) strUser
            });
        }

        public int IsBusinessObjectCheckedOut(string strSubSysID, string strBusinessObjectID, string strCurrentUser)
        {
            return this.ExecuteService<int>("IsBusinessObjectCheckedOut", new object[3]
            {
        (object) strSubSysID,
        (object) strBusinessObjectID,
        (object) strCurrentUser
            });
        }

        public bool IsEnableMetaDataManagement()
        {
            return this.ExecuteService<bool>("IsEnableMetaDataManagement");
        }

        public bool DoParseAndRunMetaDataScript(string strExtension, string metaFileFullName, out string strDoFaultMessage)
        {
            // The service replies with a dictionary whose FAULTMESSAGE and RESULT entries are
            // unpacked below.
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("DoParseAndRunMetaDataScript", new object[2]
            {
        (object) strExtension,
        (object) metaFileFullName
            });
            // The indexer throws KeyNotFoundException if either key is missing, and a FAULTMESSAGE
            // that is not a string becomes null through as.
            strDoFaultMessage = dictionary["FAULTMESSAGE"] as string;
            // Convert.ToBoolean turns a null RESULT into false and parses a string such as "True";
            // a value it cannot convert throws.
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }

        public bool DoParseAndRunScript(string strExtension, string scriptContent, out string strDoFaultMessage, string fileName = "")
        {
            // Only scriptContent is encoded; strExtension and fileName go as plain text, and
            // fileName defaults to an empty string.
            scriptContent = EncryptUtil.Encode((object)scriptContent).ToString();
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("DoParseAndRunScript", new object[3]
            {
        (object) strExtension,
        (object) scriptContent,
        (object) fileName
            });
            strDoFaultMessage = dictionary["FAULTMESSAGE"] as string;
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }

        public bool DoParseAndRunScriptByPackageId(string strExtension, string scriptContent, out string strDoFaultMessage, string packageId, string fileName = "")
        {
            scriptContent = EncryptUtil.Encode((object)scriptContent).ToString();
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("DoParseAndRunScriptByPackageId", new object[4]
            {
        (object) strExtension,
        (object) scriptContent,
        (object) packageId,
        (object) fileName
            });
            strDoFaultMessage = dictionary["FAULTMESSAGE"] as string;
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }

        public bool ParseAndRunSQLDataScript(string strSQLScriptName, string strSQLScriptFullPath, string strAssertion, bool bDialect, bool bExecuteBatch, out string strErrorMessage)
        {
            // Only the script's name and path are sent, not its content, unlike
            // ParseAndRunSqlScriptIDE, which encodes and sends the script text itself.
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("ParseAndRunSQLDataScript", new object[5]
            {
        (object) strSQLScriptName,
        (object) strSQLScriptFullPath,
        (object) strAssertion,
        (object) bDialect,
        (object) bExecuteBatch
            });
            strErrorMessage = dictionary["FAULTMESSAGE"] as string;
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }

        public bool ParseAndRunSqlScriptIDE(string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch,
        string scriptContent, out string strErrorMessage)
        {
            scriptContent = EncryptUtil.Encode((object)scriptContent).ToString();
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("ParseAndRunSqlScriptIDE", new object[5]
            {
        (object) strSQLScriptName,
        (object) strAssertion,
        (object) bDialect,
        (object) bExecuteBatch,
        (object) scriptContent
            });
            strErrorMessage = dictionary["FAULTMESSAGE"] as string;
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }

        public bool ParseAndRunSqlScriptIDESafe(string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch,
        string scriptContent, out string strErrorMessage, IllegalSqlCheckType[] sqlcheckTypes)
        {
            scriptContent = EncryptUtil.Encode((object)scriptContent).ToString();
            // Same layout as ParseAndRunSqlScriptIDE, with sqlcheckTypes appended as the sixth
            // element.
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("ParseAndRunSqlScriptIDESafe", new object[6]
            {
        (object) strSQLScriptName,
        (object) strAssertion,
        (object) bDialect,
        (object) bExecuteBatch,
        (object) scriptContent,
        (object) sqlcheckTypes
            });
            strErrorMessage = dictionary["FAULTMESSAGE"] as string;
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }


        public bool ParseAndRunXMLDataScript(string strXMLScriptName, string strXMLScriptFullPath, out string strErrorMessage)
        {
            Dictionary<string, object> dictionary = this.ExecuteService<Dictionary<string, object>>("ParseAndRunXMLDataScript", new object[2]
            {
        (object) strXMLScriptName,
        (object) strXMLScriptFullPath
            });
            strErrorMessage = dictionary["FAULTMESSAGE"] as string;
            return Convert.ToBoolean((object)dictionary["RESULT"]);
        }

        public Dictionary<string, string> CreateMenuScriptByBO(Context ctx, List<string> objIds)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.CreateMenuScriptByBO(ctx, objIds);
            }
            return this.ExecuteService<Dictionary<string, string>>("CreateMenuScriptByBO", new object[2]
            {
        (object) ctx,
        (object) objIds
            });
        }

        public DataTable GetDataFromStoredProc(DatabaseType dbType, string storedProcStr, List<SqlParam> paramList)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.GetDataFromStoredProc(dbType, storedProcStr, paramList);
            }
            // Only the stored-procedure text is encoded; dbType and paramList travel as given.
            storedProcStr = EncryptUtil.Encode((object)storedProcStr).ToString();
            return this.ExecuteService<DataTable>("GetDataFromStoredProc", new object[3]
            {
        (object) dbType,
        (object) storedProcStr,
        (object) paramList
            });
        }

        public DataTable GetDataFromStoredProcSafe(DatabaseType dbType, string storedProcStr, List<SqlParam> paramList, IllegalSqlCheckType[] sqlcheckTypes)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.GetDataFromStoredProcSafe(dbType, storedProcStr, paramList, sqlcheckTypes);
            }
            storedProcStr = EncryptUtil.Encode((object)storedProcStr).ToString();
            return this.ExecuteService<DataTable>("GetDataFromStoredProcSafe", new object[4]
            {
        (object) dbType,
        (object) storedProcStr,
        (object) paramList,
        (object) sqlcheckTypes
            });
        }

        public DataTable GetPartDataFromStoredProcSafe(DatabaseType dbType, string storedProcStr, List<SqlParam> paramList, IllegalSqlCheckType[] sqlcheckTypes, int partCount)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.GetPartDataFromStoredProcSafe(dbType, storedProcStr, paramList, sqlcheckTypes, partCount);
            }
            storedProcStr = EncryptUtil.Encode((object)storedProcStr).ToString();
            // partCount is appended unchanged as the last element after the same four arguments as
            // GetDataFromStoredProcSafe.
            return this.ExecuteService<DataTable>("GetPartDataFromStoredProcSafe", new object[5]
            {
        (object) dbType,
        (object) storedProcStr,
        (object) paramList,
        (object) sqlcheckTypes,
        (object) partCount
            });
        }

        public bool AlterTableByMetas(List<string> objsIds)
        {
            if (!EnabledInputKingdeeXML)
            {
                SQLScriptServiceV9Proxy serviceV9Proxy = new SQLScriptServiceV9Proxy();
                this.InitProxyPara((BaseServiceProxy)serviceV9Proxy);
                return serviceV9Proxy.AlterTableByMetas(objsIds);
            }
            return this.ExecuteService<bool>("AlterTableByMetas", new object[1]
            {
        (object) objsIds
            });
        }

        public void AlterTableByMetaSingle(string metaId)
        {
            // Unlike AlterTableByMetas, this single-ID form has no V9 fallback and discards the
            // reply.
            this.ExecuteService<string>("AlterTableByMetaSingle", new object[1]
            {
        (object) metaId
            });
        }

        /// <summary>
        /// 根元数据ID
        /// </summary>
        public Dictionary<string, string> GenInsertSQLScriptForParallelEx(string rootNodeId)
        {
            return this.ExecuteService<Dictionary<string, string>>("GenInsertSQLScriptForParallelEx", new object[1]
            {
        (object) rootNodeId
            });
        }

        /// <summary>
        /// 获取当前数据库中某个表是什么类型的表：临时表、全局临时表、视图
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public string GetTableType(string tableName)
        {
            return this.ExecuteService<string>("GetTableType", new object[1]
            {
        (object) tableName
            });
        }

        /// <summary>
        /// Turns any value into DES cipher text rendered as Base64, for use on the SQL and script
        /// arguments above.
        /// </summary>
        private static class EncryptUtil
        {
            public static object Encode(object data)
            {
                // DES takes an eight-byte key and an eight-byte IV, and the ASCII bytes of these
                // literals supply both.
                string str1 = "__KEY8__";
                string str2 = "__KEY8__";
                try
                {
                    byte[] bytes1 = Encoding.ASCII.GetBytes(str1);
                    byte[] bytes2 = Encoding.ASCII.GetBytes(str2);
                    byte[] buffer = (byte[])null;
                    int num = 0;
                    // The provider keeps its defaults, CBC mode with PKCS7 padding, so the output
                    // is the input byte count rounded up to the next multiple of eight: 3 bytes
                    // become 8, and 8 bytes become 16.
                    using (DESCryptoServiceProvider cryptoServiceProvider = new DESCryptoServiceProvider())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, cryptoServiceProvider.CreateEncryptor(bytes1, bytes2), CryptoStreamMode.Write))
                            {
                                using (StreamWriter streamWriter = new StreamWriter((Stream)cryptoStream))
                                {
                                    // Write(object) writes the value's text as UTF-8; a null value
                                    // writes nothing, which still yields one padded eight-byte
                                    // block.
                                    streamWriter.Write(data);
                                    // The writer must be flushed into the crypto stream before
                                    // FlushFinalBlock pads and emits the last block, or text still
                                    // held in the writer would be missing from the output.
                                    streamWriter.Flush();
                                    cryptoStream.FlushFinalBlock();
                                    streamWriter.Flush();
                                    // GetBuffer returns the stream's whole internal array, which
                                    // can be longer than the data, so the byte count is kept in
                                    // num and only that many bytes are encoded.
                                    buffer = memoryStream.GetBuffer();
                                    num = (int)memoryStream.Length;
                                }
                            }
                        }
                    }
                    // For example, 3 input bytes give 8 cipher bytes, which Base64 renders as 12
                    // characters.
                    return (object)Convert.ToBase64String(buffer, 0, num);
                }
                catch (Exception ex)
                {
                    // Any exception is caught and its message returned in place of cipher text, so
                    // callers then send that message to the service as the encoded argument.
                    return (object)ex.Message;
                }
            }
        }
    }
}
