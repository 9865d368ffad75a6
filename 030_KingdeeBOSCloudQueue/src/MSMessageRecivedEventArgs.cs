/*
 * Carries one received message to subscribers; setting IsAcknowledge makes MDS-based receivers
 * acknowledge it.
 */
using System;

namespace Kingdee.BOS.CloudQueue
{
	public class MSMessageRecivedEventArgs<T> : EventArgs
	{
		public T MessageData
		{
			get;
			set;
		}

		public bool IsAcknowledge
		{
			get;
			set;
		}

		public MSMessageRecivedEventArgs(T msgData)
		{
			this.MessageData = msgData;
		}
	}
}
