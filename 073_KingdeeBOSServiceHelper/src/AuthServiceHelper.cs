/*
 * Static helpers for authentication calls and for a server handshake queue. The three Auth methods
 * each get an IAuthService per call and close it in finally. The handshake path builds a
 * case-insensitive map from configured site URLs to an order, then StartHandshakeQueue works
 * through it one URL at a time, always taking the lowest order and re-entering itself from each
 * queued task's completion callback. The static isHandshakeRunning holds the shared state: null
 * means not started or reset, true running, and false finished or failed.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Authentication.DC;
using Kingdee.BOS.Authentication.CA;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Hosting;
namespace Kingdee.BOS.ServiceHelper
{
	public class AuthServiceHelper
	{
		private static bool? isHandshakeRunning = null;
		public static AuthResult VerifyDynamicPassword(Context ctx, DynamicPasswordInfo password)
		{
			IAuthService service = ServiceFactory.GetService<IAuthService>(ctx);
			AuthResult result;
			try
			{
				result = service.VerifyDynamicPassword(ctx, password);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static AuthResult SyncDynamicPasswordTime(Context ctx, DynamicPasswordInfo password)
		{
			IAuthService service = ServiceFactory.GetService<IAuthService>(ctx);
			AuthResult result;
			try
			{
				result = service.SyncDynamicPasswordTime(ctx, password);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		/// <summary>
		/// Unlike the two methods above there is no catch; an exception still reaches the caller
		/// after the service is closed.
		/// </summary>
		public static AuthResult VerifyCASignature(Context ctx, CASignDataInfo info)
		{
			IAuthService service = ServiceFactory.GetService<IAuthService>(ctx);
			AuthResult result;
			try
			{
				result = service.VerifySignature(ctx, info);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return result;
		}
		public static void StartServerHandShakeTimeToForce()
		{
			bool? running = AuthServiceHelper.isHandshakeRunning;
			// This is true only when the state is false, so a finished or failed handshake is
			// reset to null and restarted, while a running or never-started one is left alone.
			if (!(running.GetValueOrDefault() || !running.HasValue))
			{
				AuthServiceHelper.isHandshakeRunning = null;
				AuthServiceHelper.StartServerHandShake();
			}
		}
		public static void StartServerHandShake()
		{
			if (!KDConfiguration.Current.EnableHandshake)
			{
				return;
			}
			ConcurrentDictionary<string, int> urls = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			bool needPerfInit = false;
			// needPerfInit is false, so this runs only while the state is null: on the first call
			// or after a forced reset.
			if (AuthServiceHelper.isHandshakeRunning == null || needPerfInit)
			{
				if (HostingEnvironment.IsHosted)
				{
					try
					{
						// Set before the URL list is built; any exception below sets it to false,
						// which lets StartServerHandShakeTimeToForce restart the process.
						AuthServiceHelper.isHandshakeRunning = new bool?(true);
						StringBuilder logBuilder = new StringBuilder();
						string siteName = HostingEnvironment.ApplicationHost.GetSiteName();
						if (!string.IsNullOrWhiteSpace(siteName))
						{
							siteName = siteName.ToLowerInvariant();
						}
						logBuilder.Append(string.Format("SiteName={0};", siteName));
						string virtualPath = HostingEnvironment.ApplicationHost.GetVirtualPath();
						if (!string.IsNullOrWhiteSpace(virtualPath))
						{
							// Strips the leading slash and lowercases so the comparisons below
							// match, e.g. "/AlleTraApp" becomes "alletraapp".
							if (virtualPath.StartsWith("/"))
							{
								virtualPath = virtualPath.Substring(1);
							}
							virtualPath = virtualPath.ToLowerInvariant();
						}
						logBuilder.Append(string.Format("vpath={0};", virtualPath));
						string[] paths;
						string extraPath = string.Empty;
						if (KDConfiguration.Current.IsManagementSite)
						{
							paths = new string[]
							{
								KDConfiguration.Current.CurrentSiteUrl,
								KDConfiguration.Current.ComputeSiteUrl,
								extraPath
							};
						}
						else
						{
							if ("alletraapp" == virtualPath)
							{
								paths = new string[]
								{
									KDConfiguration.Current.ManagementSiteUrl,
									KDConfiguration.Current.CurrentSiteUrl
								};
							}
							else
							{
								if ("alletrafileserver" == virtualPath)
								{
									paths = new string[]
									{
										KDConfiguration.Current.ManagementSiteUrl,
										KDConfiguration.Current.ComputeSiteUrl,
										extraPath
									};
								}
								else
								{
									paths = new string[]
									{
										KDConfiguration.Current.ManagementSiteUrl,
										KDConfiguration.Current.ComputeSiteUrl,
										extraPath
									};
								}
							}
						}
						// Each non-blank URL gets the next order 1, 2 and so on, but the compute
						// site URL gets 0 when UseComputeSiteUrl is false, and the count restarts
						// after it. Example: management A then compute B with the flag off gives
						// A=1, B=0. A URL listed twice keeps its later order.
						int order = 0;
						for (int i = 0; i < paths.Length; i++)
						{
							string url = paths[i];
							if (!string.IsNullOrWhiteSpace(url))
							{
								order++;
								if (!KDConfiguration.Current.UseComputeSiteUrl && url.Equals(KDConfiguration.Current.ComputeSiteUrl, StringComparison.OrdinalIgnoreCase))
								{
									order = 0;
								}
								urls[url] = order;
								KDStickHeaderManager.ResetShakeToMin(url, true);
							}
						}
						logBuilder.AppendLine("paths:");
						for (int j = 0; j < paths.Length; j++)
						{
							logBuilder.AppendLine(string.Format("path_{0}={1};", j, paths[j]));
						}
						Logger.Info("BOS", "StartServerHandShake()-" + logBuilder.ToString());
						AuthServiceHelper.StartHandshakeQueue(urls);
					}
					catch (Exception e)
					{
						AuthServiceHelper.isHandshakeRunning = new bool?(false);
						Logger.Error("BOS", "StartServerHandShake()", e);
					}
				}
			}
		}
		/// <summary>
		/// A URL leaves the dictionary only when onShaken reports success, so a failed one stays
		/// and can be picked again on a later pass. An entry with order 0 is removed without any
		/// handshake.
		/// </summary>
		private static void StartHandshakeQueue(ConcurrentDictionary<string, int> urlLst)
		{
			Action<string, ConcurrentDictionary<string, int>> removeAct = delegate(string sk, ConcurrentDictionary<string, int> targetDict)
			{
				int removed = 0;
				try
				{
					if (!string.IsNullOrWhiteSpace(sk))
					{
						targetDict.TryRemove(sk, out removed);
					}
				}
				catch (Exception)
				{
				}
			};
			// Recursion ends here and the state becomes false, which allows a forced restart.
			if (urlLst.IsEmpty)
			{
				AuthServiceHelper.isHandshakeRunning = new bool?(false);
				return;
			}
			AuthServiceHelper.isHandshakeRunning = new bool?(true);
			KeyValuePair<string, int> next = (from u in urlLst
			where !string.IsNullOrWhiteSpace(u.Key)
			orderby u.Value
			select u).FirstOrDefault<KeyValuePair<string, int>>();
			if (next.Value > 0)
			{
				Func<bool> handshakeTask = delegate
				{
					// result is always true, even after an exception; the completion callback
					// ignores it and always continues the queue.
					bool result = true;
					try
					{
						string key = next.Key;
						Action<string, bool> onShaken = delegate(string curl, bool success)
						{
							if (success)
							{
								removeAct(curl, urlLst);
								return;
							}
							KDStickHeaderManager.ResetShakeToMin(curl);
						};
						DataCenterServiceProxy.StartHandshakeWithSvr(key, onShaken, false);
					}
					catch (Exception e)
					{
						Logger.Error("BOS", "StartHandshakeQueue~QueueTask()", e);
					}
					return result;
				};
				MainWorker.AddToQueueTask<bool>(handshakeTask, delegate(AsynResult result)
				{
					AuthServiceHelper.StartHandshakeQueue(urlLst);
				}, null);
				return;
			}
			// Order 0 is the compute URL when it is disabled; it is dropped and the next entry is
			// tried at once on the same thread.
			removeAct(next.Key, urlLst);
			AuthServiceHelper.StartHandshakeQueue(urlLst);
		}
	}
}
