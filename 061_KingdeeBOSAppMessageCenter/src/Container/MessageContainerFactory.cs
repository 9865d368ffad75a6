/*
 * Builds the message container for a database and token. A type registered through the generic
 * method is created by reflection, passing the context's DBId and the token to its constructor. If
 * no type is registered, or creation yields null, a MessageNotifyContainer is built instead.
 */
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Kingdee.BOS.App.MessageCenter.Container
{
	public class MessageContainerFactory
	{
		/// <summary>
		/// Static, so one registration serves the whole process, and each later registration
		/// replaces the earlier one.
		/// </summary>
		private static Type _instanctType = null;

		public static void RegsiterInstanceType<T>() where T:IMessageNotifyContainer, IMessageContainer
        {
			_instanctType = typeof(T);
        }
		
		public static IMessageContainer CreateMessageContainer(Context ctx, string token)
		{
			if(_instanctType != null)
            {
				object[] param = new object[] { ctx.DBId, token };
				var obj= _instanctType.Assembly.CreateInstance(_instanctType.FullName, true, BindingFlags.CreateInstance, null, param, System.Globalization.CultureInfo.CurrentCulture, null); 
				if(obj!=null)
                {
					return obj as IMessageContainer;
				}
			}
			return new MessageNotifyContainer(ctx.DBId, token);
		}

	}
}
