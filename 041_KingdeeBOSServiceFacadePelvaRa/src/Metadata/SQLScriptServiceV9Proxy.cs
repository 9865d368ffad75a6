/*
 * Client side of the remote SQLScriptService: each public method sends its arguments under an
 * operation name through the inherited ExecuteService and returns the reply as the requested type.
 * Methods that carry SQL text, stored-procedure text or script content first pass it through the
 * nested EncryptUtil.Encode, so the service receives DES-encrypted, Base64-encoded text rather
 * than the plain text. Methods that take only names, paths or ids send them unchanged. The
 * script-running methods receive a dictionary and split it into a bool from its RESULT entry and
 * an out message from its FAULTMESSAGE entry. All calls use binary message format and a 20-minute
 * timeout set in the constructor.
 */
namespace Kingdee.BOS.ServiceFacade.PelvaRa.Metadata
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Kingdee.BOS.Core.Metadata;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;
	using Kingdee.BOS.ServiceFacade.PelvaRa;
	using Kingdee.BOS;


	public class SQLScriptServiceV9Proxy : BaseServiceProxy
	{
		/// <summary>
		/// 获取服务名称
		/// </summary>
		protected override string ServiceName
		{
			get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Metadata.SQLScriptService"; }
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		public SQLScriptServiceV9Proxy()
		{
			// Calls on this proxy wait up to 20 minutes; the TimeSpan arguments are hours, minutes
			// and seconds.
			this.TimeOut = new TimeSpan(0, 20, 0);

			// 默认以二进制格式序列化消息
			this.Format = MessageFormats.Binary;
		}

		/// <summary>
		/// 创建插入数据的SQL脚本
		/// </summary>
		/// <param name="strTableName">表名</param>
		/// <param name="oFilter">过滤条件</param>
		/// <param name="strOder">排序</param>
		/// <returns>成功返回Dictionary如果Dictionary为null,都失败</returns>
		public Dictionary<string, string> GenInsertSQLScript(string dbType, string strTableName, OQLFilter oFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, string>>("GenInsertSQLScript", dbType, strTableName, oFilter, strOder, strDesc, strFieldList, dctNoOutFields);
		}

		/// <summary>
		/// 导出数据的SQL脚本
		/// </summary>
		/// <param name="strTableName">表名</param>
		/// <param name="oFilter">过滤条件</param>
		/// <param name="strOder">排序</param>
		/// <returns>成功返回Dictionary如果Dictionary为null,都失败</returns>
		public Dictionary<string, string> ExportSQLScript(string dbType, string strTableName, OQLFilter oFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, string>>("ExportSQLScript", dbType, strTableName, oFilter, strOder, strDesc, strFieldList, dctNoOutFields);
		}

		/// <summary>
		/// 创建更新数据的SQL脚本
		/// </summary>
		/// <param name="strTableName">表名</param>
		/// <param name="oFilter">过滤条件</param>
		/// <param name="strOder">排序</param>
		/// <returns></returns>
		public Dictionary<string, string> GenUpdateSQLScript(string dbType, string strTableName, OQLFilter oFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, string>>("GenUpdateSQLScript", dbType, strTableName, oFilter, strOder, strDesc, strFieldList, dctNoOutFields);
		}

		/// <summary>
		/// 取得专用服务器业务对象内存表数据写入XML
		/// </summary>
		/// <param name="type"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public string GetBusinessDataXMLScript(string type, object param)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<string>("GetBusinessDataXMLScript", type, param);
		}

		/// <summary>
		/// 取得当前版本核心业务对象的元数据
		/// </summary>
		/// <param name="strBusinessObjectID"></param>
		/// <returns></returns>
		public Dictionary<string, string> GetBusinessObjectMetaData(string strBusinessObjectID, params int[] localeIDs)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, string>>("GetBusinessObjectMetaData", strBusinessObjectID, localeIDs);
		}

		/// <summary>
		/// 根据DC中名称取得当前版本核心业务对象的元数据
		/// </summary>
		/// <param name="dataCenterID"></param>
		/// <param name="strBusinessObjectID"></param>
		/// <param name="localeIDs"></param>
		/// <returns></returns>
		public Dictionary<string, string> GetBusinessObjectMetaDataByDC(string dataCenterID, string strBusinessObjectID, params int[] localeIDs)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, string>>("GetBusinessObjectMetaDataByDC", dataCenterID, strBusinessObjectID, localeIDs);
		}

		/// <summary>
		/// 执行无返回结果的脚本
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="paramList"></param>
		/// <returns></returns>
        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoWithParams方法，通过传递SQL编码方式执行。")]
        public string Execute(string strSQL, List<SqlParam> paramList)
		{
		    // Encode returns an object, either the encoded text or an exception message if
		    // encoding threw, and ToString turns it into the string that is sent. The service
		    // replies with an int, which is returned to the caller as a string.
		    strSQL = EncryptUtil.Encode(strSQL).ToString();
		    // 执行服务，并返回数据
		    return base.ExecuteService<int>("Execute", strSQL, paramList).ToString();
		}

		/// <summary>
		/// 执行无返回结果的脚本，并进行安全性检测
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="paramList"></param>
		/// <returns></returns>
        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoWithParams方法，通过传递SQL编码方式执行。")]
        public string ExecuteSafe(string strSQL, List<SqlParam> paramList, IllegalSqlCheckType[] sqlcheckTypes)
		{
			// Only the SQL is encoded; paramList and sqlcheckTypes travel unchanged after it.
			strSQL = EncryptUtil.Encode(strSQL).ToString();
			// 执行服务，并返回数据
			return base.ExecuteService<int>("ExecuteSafe", strSQL, paramList, sqlcheckTypes).ToString();
		}

		/// <summary>
		/// 取得动态数据表
		/// </summary>
		[Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoDataSetWithParams方法，通过传递SQL编码方式执行。")]
		public DataSet ExecuteDataSet(string strSQL)
		{
			// Only the SQL is encoded; the DataSet comes back exactly as ExecuteService
			// deserialises it.
			strSQL = EncryptUtil.Encode(strSQL).ToString();
			// 执行服务，并返回数据
			return base.ExecuteService<DataSet>("ExecuteDataSet", strSQL);
		}

        /// <summary>
        /// 取得动态数据表，并进行安全性检测
        /// </summary>
        [Obsolete("方法已废弃，请使用：SafeDoServiceProxy.SafeDoDataSetWithParams方法，通过传递SQL编码方式执行。")]
        public DataSet ExecuteDataSetSafe(string strSQL, IllegalSqlCheckType[] sqlcheckTypes)
		{
			// Same encoding as ExecuteDataSet, with sqlcheckTypes sent unchanged after the SQL.
			strSQL = EncryptUtil.Encode(strSQL).ToString();
			// 执行服务，并返回数据
			return base.ExecuteService<DataSet>("ExecuteDataSetSafe", strSQL, sqlcheckTypes);
		}

		/// <summary>
		/// 签出业务对象
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, object> CheckOutBusinessObject(string strBusinessObjectID, string strUser)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, object>>("CheckOutBusinessObject", strBusinessObjectID, strUser);
		}

		/// <summary>
		/// 签入业务对象
		/// </summary>
		/// <returns></returns>
		public void CheckInBusinessObject(string strBusinessObjectID)
		{
			// 执行服务，并返回数据
			base.ExecuteService<string>("CheckInBusinessObject", strBusinessObjectID);
		}

		/// <summary>
		/// 取得给定用户签出的业务对象？
		/// </summary>
		/// <param name="strSubSysID">可指定系统签出的业务对象，为空表示获取所有系统签出的业务对象</param>
		/// <param name="strUser"></param>
		/// <returns></returns>
		public Dictionary<string, int> GetAllCheckedOutBusinessObjects(string strSubSysID, string strUser)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<Dictionary<string, int>>("GetAllCheckedOutBusinessObjects", strSubSysID, strUser);
		}

		/// <summary>
		/// 某业务对象是否被其他用户签出
		/// </summary>
		/// <returns></returns>
		public int IsBusinessObjectCheckedOut(string strSubSysID, string strBusinessObjectID, string strCurrentUser)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<int>("IsBusinessObjectCheckedOut", strSubSysID, strBusinessObjectID, strCurrentUser);
		}

		/// <summary>
		/// No arguments are sent; the bool reply is returned directly.
		/// </summary>
		public bool IsEnableMetaDataManagement()
		{
			// 执行服务，并返回数据
			return base.ExecuteService<bool>("IsEnableMetaDataManagement");
		}

		/// <summary>
		/// 解析并执行元数据脚本文本
		/// </summary>
		/// <returns></returns>
		public bool DoParseAndRunMetaDataScript(string strExtension, string metaFileFullName, out string strDoFaultMessage)
		{
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("DoParseAndRunMetaDataScript", strExtension, metaFileFullName);
			// The reply must contain both the FAULTMESSAGE and RESULT keys, or the dictionary
			// indexer throws KeyNotFoundException; a null reply throws NullReferenceException. The
			// as cast leaves the message null when the stored value is not a string.
			strDoFaultMessage = dic["FAULTMESSAGE"] as string;
			// Convert.ToBoolean accepts a bool, a number (non-zero gives true) or the text True or
			// False; a null value gives false.
			return Convert.ToBoolean(dic["RESULT"]);
		}

		/// <summary>
		/// 解析并执行元数据脚本文本
		/// </summary>
		/// <returns></returns>
		public bool DoParseAndRunScript(string strExtension, string scriptContent, out string strDoFaultMessage, string fileName = "")
		{
			// This method sends the script text itself, unlike DoParseAndRunMetaDataScript, which
			// sends only a file name, so the content is encoded first. fileName is sent as given.
			scriptContent = EncryptUtil.Encode(scriptContent).ToString();
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("DoParseAndRunScript", strExtension, scriptContent, fileName);
			// Unpacked the same way as in DoParseAndRunMetaDataScript: the message comes from
			// FAULTMESSAGE and the result from RESULT.
			strDoFaultMessage = dic["FAULTMESSAGE"] as string;
			return Convert.ToBoolean(dic["RESULT"]);
		}

		/// <summary>
		/// 解析并执行元数据脚本文本
		/// </summary>
		/// <returns></returns>
		public bool DoParseAndRunScriptByPackageId(string strExtension, string scriptContent, out string strDoFaultMessage, string packageId, string fileName = "")
		{
			// Same as DoParseAndRunScript, except that packageId is sent between the encoded
			// content and fileName.
			scriptContent = EncryptUtil.Encode(scriptContent).ToString();
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("DoParseAndRunScriptByPackageId", strExtension, scriptContent, packageId, fileName);
			strDoFaultMessage = dic["FAULTMESSAGE"] as string;
			return Convert.ToBoolean(dic["RESULT"]);
		}

		/// <summary>
		/// Sends a script name and path rather than script text, so nothing is encoded; the out
		/// message is taken from FAULTMESSAGE like the others.
		/// </summary>
		public bool ParseAndRunSQLDataScript(string strSQLScriptName, string strSQLScriptFullPath, string strAssertion, bool bDialect, bool bExecuteBatch, out string strErrorMessage)
		{
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("ParseAndRunSQLDataScript", strSQLScriptName, strSQLScriptFullPath, strAssertion, bDialect, bExecuteBatch);
			strErrorMessage = dic["FAULTMESSAGE"] as string;
			return Convert.ToBoolean(dic["RESULT"]);
		}

		public bool ParseAndRunSqlScriptIDE(string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch, string scriptContent, out string strErrorMessage)
		{
			// The content is the last argument sent and the only one encoded; the name, assertion
			// and both flags travel as given.
			scriptContent = EncryptUtil.Encode(scriptContent).ToString();
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("ParseAndRunSqlScriptIDE", strSQLScriptName, strAssertion, bDialect, bExecuteBatch, scriptContent);
			strErrorMessage = dic["FAULTMESSAGE"] as string;
			return Convert.ToBoolean(dic["RESULT"]);
		}
        /// <summary>
        /// 执行IDE中的SQL脚本文本,并进行安全性检测
        /// </summary>
        public bool ParseAndRunSqlScriptIDESafe(string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch, string scriptContent, out string strErrorMessage, IllegalSqlCheckType[] sqlcheckTypes)
		{
			// Same as ParseAndRunSqlScriptIDE, with sqlcheckTypes appended after the encoded
			// content.
			scriptContent = EncryptUtil.Encode(scriptContent).ToString();
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("ParseAndRunSqlScriptIDESafe", strSQLScriptName, strAssertion, bDialect, bExecuteBatch, scriptContent, sqlcheckTypes);
			strErrorMessage = dic["FAULTMESSAGE"] as string;
			return Convert.ToBoolean(dic["RESULT"]);
		}

		/// <summary>
		/// Only a name and a path are sent, so no encoding is applied.
		/// </summary>
		public bool ParseAndRunXMLDataScript(string strXMLScriptName, string strXMLScriptFullPath, out string strErrorMessage)
		{
			// 执行服务，并返回数据
			Dictionary<string, object> dic = base.ExecuteService<Dictionary<string, object>>("ParseAndRunXMLDataScript", strXMLScriptName, strXMLScriptFullPath);
			strErrorMessage = dic["FAULTMESSAGE"] as string;
			return Convert.ToBoolean(dic["RESULT"]);
		}

		/// <summary>
		/// 生成导出应用菜单的脚本
		/// </summary>
		/// <param name="objIds">导出菜单的业务对象编码列表</param>
		/// <returns>导出的XML脚本</returns>
		public Dictionary<string, string> CreateMenuScriptByBO(Context ctx, List<string> objIds)
		{
			// 执行服务，并返回数据
			return (base.ExecuteService<Dictionary<string, string>>("CreateMenuScriptByBO", ctx, objIds));
		}

		/// <summary>
		/// 从存储过程中获取数据
		/// </summary>
		/// <param name="dbType"></param>
		/// <param name="storedProcStr"></param>
		/// <param name="paramList"></param>
		/// <returns></returns>
		public DataTable GetDataFromStoredProc(DatabaseType dbType, string storedProcStr, List<SqlParam> paramList)
		{
			// The stored-procedure text is encoded; dbType and paramList are sent unchanged.
			storedProcStr = EncryptUtil.Encode(storedProcStr).ToString();
			// 执行服务，并返回数据
			return (base.ExecuteService<DataTable>("GetDataFromStoredProc", dbType, storedProcStr, paramList));
		}

		/// <summary>
		/// 从存储过程中进行安全性检测后，获取数据
		/// </summary>
		/// <param name="dbType"></param>
		/// <param name="storedProcStr"></param>
		/// <param name="paramList"></param>
		/// <returns></returns>
		public DataTable GetDataFromStoredProcSafe(DatabaseType dbType, string storedProcStr, List<SqlParam> paramList, IllegalSqlCheckType[] sqlcheckTypes)
		{
			// Same as GetDataFromStoredProc, with sqlcheckTypes appended after paramList.
			storedProcStr = EncryptUtil.Encode(storedProcStr).ToString();
			// 执行服务，并返回数据
			return (base.ExecuteService<DataTable>("GetDataFromStoredProcSafe", dbType, storedProcStr, paramList, sqlcheckTypes));
		}
		/// <summary>
		/// 从存储过程中进行安全性检测后，分部获取数据
		/// </summary>
		/// <param name="dbType"></param>
		/// <param name="storedProcStr"></param>
		/// <param name="paramList"></param>
		/// <param name="partCount">每次执行从DataReader.Read()读取的行数;若为0则表示读取所有数据</param>
		/// <returns></returns>
		public DataTable GetPartDataFromStoredProcSafe(DatabaseType dbType, string storedProcStr, List<SqlParam> paramList, IllegalSqlCheckType[] sqlcheckTypes, int partCount)
		{
			// Same as GetDataFromStoredProcSafe, with partCount sent last and unchanged.
			storedProcStr = EncryptUtil.Encode(storedProcStr).ToString();
			// 执行服务，并返回数据
			return (base.ExecuteService<DataTable>("GetPartDataFromStoredProcSafe", dbType, storedProcStr, paramList, sqlcheckTypes, partCount));
		}

		/// <summary>
		/// 创建/修改动态表
		/// </summary>
		/// <returns>成功返回true失败返回false</returns>
		public bool AlterTableByMetas(List<string> objsIds)
		{
			// The list of ids goes in one call, and the service's single bool is returned
			// directly.
			return (base.ExecuteService<bool>("AlterTableByMetas", objsIds));
		}

		public void AlterTableByMetaSingle(string metaId)
		{
			// The reply is requested as a string but discarded.
			base.ExecuteService<string>("AlterTableByMetaSingle", metaId);
		}

		/// <summary>
		/// 创建并行提取服务器数据所需的SQL语句（删除+退避+插入）
		/// </summary>
		/// <param name="rootNodeId">节点ID集合(以;分割)</param>
		/// <returns>Dictionary<string, string> result，如果Dictionary为null则失败</returns>
		public Dictionary<string, string> GenInsertSQLScriptForParallelEx(string rootNodeId)
		{
			// 执行服务，并返回数据
			return (base.ExecuteService<Dictionary<string, string>>("GenInsertSQLScriptForParallelEx", rootNodeId));
		}

		public string GetTableType(string tableName)
		{
			// 执行服务，并返回数据
			return base.ExecuteService<string>("GetTableType", tableName);
		}

		/// <summary>
		/// Private to this class, so only the methods above can use it to encode SQL and script
		/// text before it is sent.
		/// </summary>
		private static class EncryptUtil
		{
			/// <summary>
			/// 加密
			/// </summary>
			/// <param name="data"></param>
			/// <returns></returns>
			public static object Encode(object data)
			{
				// The key and IV are turned into bytes with ASCII encoding below, one byte per
				// character.
				string Key = "CHANGEME";
				string IV = "CHANGEME";
				// Stays null until either the encoding finishes or the catch block runs; one of
				// the two always sets it before the return.
				object result = null;
				try
				{
					// DES needs an 8-byte key and IV; any other length makes CreateEncryptor
					// throw, and the catch below then supplies the result.
					byte[] rgbKey = Encoding.ASCII.GetBytes(Key);
					byte[] rgbIV = Encoding.ASCII.GetBytes(IV);
					byte[] Data = null;
					int len = 0;
					// The provider keeps its defaults, CBC mode with PKCS7 padding, so the
					// ciphertext length is always a whole multiple of 8 bytes.
					using (DESCryptoServiceProvider dsp = new DESCryptoServiceProvider())
					{
						int iKeyBit = dsp.KeySize;
						using (MemoryStream memStream = new MemoryStream())
						{
							// Bytes written to cryStream are encrypted and land in memStream.
							using (CryptoStream cryStream = new CryptoStream(memStream, dsp.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
							{
								using (StreamWriter sWriter = new StreamWriter(cryStream))
								{
									// The writer emits data.ToString() as UTF-8 without a
									// byte-order mark. A null argument writes nothing, so the
									// output is then one padding block of 8 bytes.
									sWriter.Write(data);
									// The writer must be flushed before FlushFinalBlock so that
									// its buffered characters reach the cipher. In the other
									// order, the last text would be missing from the output.
									sWriter.Flush();
									cryStream.FlushFinalBlock();
									sWriter.Flush();
									// GetBuffer returns the whole internal array, which can be
									// longer than the bytes written, so the true length is kept in
									// len. Both are read inside the using blocks because disposing
									// the writer closes memStream, and Length then throws.
									Data = memStream.GetBuffer();
									len = (int)memStream.Length;
								}
							}
						}
					}
					// Only the first len bytes are encoded. For example, 8 cipher bytes give 12
					// Base64 characters, and n bytes give 4 × ceil(n/3) characters.
					result = Convert.ToBase64String(Data, 0, len);
				}
				catch (Exception ex)
				{
					// On any exception, the message text becomes the result, so callers receive
					// that string in place of encoded text and no exception reaches them.
					result = ex.Message;
				}
				return result;
			}
		}

	}
}
