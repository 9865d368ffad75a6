/*
 * Gives code on the current thread access to an HttpContext through Current. The first scope
 * created while none is active installs Current, and later nested scopes keep their context only
 * on their own instance.
 */
using System;
using System.Web;

namespace Kingdee.BOS.Core.Util
{
	public class HttpContextScope : IDisposable
	{
		[ThreadStatic]
		private static HttpContextScope _current;

		public static HttpContextScope Current
		{
			get { return _current; }
		}

		public HttpContext HttpContext { get; private set; }

		private bool _ownsCurrent;

		private HttpContextScope()
		{
		}

		public HttpContextScope(HttpContext httpContext)
		{
			this.HttpContext = httpContext;
			if (_current == null)
			{
				_current = new HttpContextScope();
				_current.HttpContext = httpContext;
				_ownsCurrent = true;
			}
		}

		/// <summary>
		/// Disposing the outermost scope clears Current for the thread.
		/// </summary>
		public void Dispose()
		{
			HttpContext = null;
			if (_current != null && _ownsCurrent)
			{
				_current = null;
				_ownsCurrent = false;
			}
		}
	}
}
