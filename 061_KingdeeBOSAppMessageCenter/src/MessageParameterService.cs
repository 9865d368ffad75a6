/*
 * Reads and writes per-user message-center parameters, stored as key/value rows in
 * T_BAS_MESSAGEPARAMETER, with a per-context parameter cache in front. GetParameter asks the cache
 * first, falls back to the database and caches what it read. SetParameter writes to the database
 * inside a transaction and then drops the cached entry, so the next read reloads it. Whether a row
 * exists is judged from whether its stored value is empty, and that choice picks between insert
 * and update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter
{
	/// <summary>
	/// 消息中心参数接口实现
	/// </summary>
	public class MessageParameterService : IMessageParameterService
	{
		/// <summary>
		/// 区域名称
		/// </summary>
		private const string Region = "";

		/// <summary>
		/// 读取消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <returns>参数值</returns>
		public string GetParameter(Context ctx, long userId, string parameterName)
		{
			/**
			 * 获取参数值
			 * 先从缓存获取,没有就读取数据,并设置到缓存中
			 */
			string parameterValue = string.Empty;
			IMessageParameterCache paramterCache = MessageCacheProvider.Current.GetMessageParameterCache(ctx);
			parameterValue = paramterCache.GetParameterValue(userId, parameterName);
			// Any value that IsEmpty rejects counts as a cache miss, so a parameter with no row is
			// queried from the database again on every call.
			if (!StringUtils.IsEmpty(parameterValue))
			{
				return parameterValue;
			}

			parameterValue = this.GetParameterValue(ctx, userId, parameterName);
			// Caches whatever the database returned, including an empty string when no row
			// matched.
			paramterCache.SetParamter(userId, parameterName, parameterValue);
			return parameterValue;
		}

		/// <summary>
		/// 设置消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <param name="parameterValue">参数值</param>
		/// <returns>操作结果</returns>
		public ResultInfo SetParameter(Context ctx, long userId, string parameterName, string parameterValue)
		{
			ResultInfo result = new ResultInfo();

			// 参数校验
			if (StringUtils.IsEmpty(parameterValue))
			{
				// Empty values are refused with an exception rather than a failed ResultInfo. An
				// empty stored value would be read later as "no row".
				throw new ArgumentException("parameter value is null or empty");
			}

			// The database write comes first. If it throws, the cache is left untouched and no
			// result is returned.
			this.UpdateParameter(ctx, userId, parameterName, parameterValue);

			IMessageParameterCache paramterCache = MessageCacheProvider.Current.GetMessageParameterCache(ctx);
			// Clearing rather than overwriting the entry makes the next GetParameter reload the
			// committed value from the table.
			paramterCache.ClearParamter(userId, parameterName);

			result.Successful = true;

			return result;
		}

		/// <summary>
		/// 清除参数的缓存值
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参考名称</param>
		public void ClearParameterCache(Context ctx, long userId, string parameterName)
		{
			IMessageParameterCache paramterCache = MessageCacheProvider.Current.GetMessageParameterCache(ctx);
			paramterCache.ClearParamter(userId, parameterName);
		}

		/// <summary>
		/// 修改消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <param name="parameterValue">参数值</param>
		protected void UpdateParameter(Context ctx, long userId, string parameterName, string parameterValue)
		{
			// Required joins any ambient transaction, so the lookup and the following insert or
			// update run in the same transaction.
			using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
			{
				// 参数校验
				string value = this.GetParameterValue(ctx, userId, parameterName);
				// An empty lookup result is taken to mean no row exists for this key and user, so
				// a row is inserted; otherwise the matching row is updated.
				if (StringUtils.IsEmpty(value))
				{
					this.InsertParameterValue(ctx, userId, parameterName, parameterValue);
				}
				else
				{
					this.UpdateParameterValue(ctx, userId, parameterName, parameterValue);
				}

				// Without Complete, disposing the scope rolls back the insert or update.
				scope.Complete();
			}
		}

		/// <summary>
		/// 新增消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <param name="parameterValue">参数值</param>
		public void InsertParameterValue(Context ctx, long userId, string parameterName, string parameterValue)
		{
			string sql = "INSERT INTO T_BAS_MESSAGEPARAMETER(FID,FKEY,FVAULE,FUSERID,FCREATETIME,FCREATORID,FMODIFYTIME,FMODIFYID)\r\n" +
				"VALUES (@FID,@FKEY,@FVAULE,@FUSERID,NOW(),@FCREATORID,NOW(),@FMODIFYID) ";
			// The creator and modifier come from the logged-in user in the context, not from
			// userId, which is the user who owns the parameter.
			int currentUserId = (int)ctx.UserId;
			List<SqlParam> pamars = new List<SqlParam>();
			// Each new row gets a fresh sequential GUID string as its FID.
			pamars.Add(new SqlParam("@FID", KDDbType.AnsiString, SequentialGuid.NewGuid().ToString()));
			pamars.Add(new SqlParam("@FKEY", KDDbType.AnsiString, parameterName));
			pamars.Add(new SqlParam("@FVAULE", KDDbType.AnsiString, parameterValue));
			pamars.Add(new SqlParam("@FUSERID", KDDbType.Int32, (int)userId));
			pamars.Add(new SqlParam("@FCREATORID", KDDbType.Int32, currentUserId));
			pamars.Add(new SqlParam("@FMODIFYID", KDDbType.Int32, currentUserId));
			DBUtils.Execute(ctx, sql, pamars);
		}

		/// <summary>
		/// 修改消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <param name="parameterValue">参数值</param>
		public void UpdateParameterValue(Context ctx, long userId, string parameterName, string parameterValue)
		{
			// Changes every row matching the key and user, and leaves the creator columns as first
			// written.
			string sql = "UPDATE T_BAS_MESSAGEPARAMETER SET FVAULE = @FVAULE,FMODIFYID = @FMODIFYID,FMODIFYTIME = NOW() " +
				"WHERE FKEY = @FKEY AND FUSERID = @FUSERID ";
			int currentUserId = (int)ctx.UserId;
			List<SqlParam> pamars = new List<SqlParam>();
			pamars.Add(new SqlParam("@FVAULE", KDDbType.AnsiString, parameterValue));
			pamars.Add(new SqlParam("@FMODIFYID", KDDbType.Int32, currentUserId));
			pamars.Add(new SqlParam("@FKEY", KDDbType.AnsiString, parameterName));
			pamars.Add(new SqlParam("@FUSERID", KDDbType.Int32, (int)userId));
			DBUtils.Execute(ctx, sql, pamars);
		}

		/// <summary>
		/// 消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <returns>参数值</returns>
		public string GetParameterValue(Context ctx, long userId, string parameterName)
		{
			string result = string.Empty;
			string sql = "SELECT FVAULE,FKEY,FUSERID FROM T_BAS_MESSAGEPARAMETER WHERE FKEY = @FKEY AND FUSERID = @FUSERID ";
			List<SqlParam> pamars = new List<SqlParam>();
			pamars.Add(new SqlParam("@FKEY", KDDbType.AnsiString, parameterName));
			pamars.Add(new SqlParam("@FUSERID", KDDbType.Int32, (int)userId));
			using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, pamars))
			{
				// If several rows match, the last one read wins. If none match, result stays an
				// empty string.
				while (dr.Read())
				{
					result = dr.GetString(0);
				}
			}

			return result;
		}

		/// <summary>
		/// 消息中心对用户级参数批量
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="userId">用户ID</param>
		/// <param name="parameterName">参数名</param>
		/// <returns>参数值</returns>
		public Dictionary<string, string> GetParameterIdAndValue(Context ctx, long userId, string parameterName)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			string id = string.Empty;
			string value = string.Empty;
			// Same filter as GetParameterValue, but it reads the row id together with the value.
			string sql = "SELECT FID,FVAULE FROM T_BAS_MESSAGEPARAMETER WHERE FKEY = @FKEY AND FUSERID = @FUSERID ";
			List<SqlParam> pamars = new List<SqlParam>();
			pamars.Add(new SqlParam("@FKEY", KDDbType.AnsiString, parameterName));
			pamars.Add(new SqlParam("@FUSERID", KDDbType.Int32, (int)userId));
			using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, pamars))
			{
				while (dr.Read())
				{
					id = dr.GetString(0);
					value = dr.GetString(1);
				}
			}
			// Returns an empty dictionary unless both the id and the value are non-empty. For
			// example, a row with FID "a1" and FVAULE "1" gives {"FID":"a1","FVAULE":"1"}, while
			// no row gives {}.
			if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(value))
			{
				result.Add("FID", id);
				result.Add("FVAULE", value);
			}
			return result;
		}
	}
}
