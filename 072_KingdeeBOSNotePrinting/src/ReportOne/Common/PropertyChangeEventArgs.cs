/*
 * Carries one property change: its source, property name, and old and new values, set once by the
 * constructor and read-only to other classes afterwards.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common
{
	public class PropertyChangeEventArgs : EventArgs
	{
		public object Sender {
			get; private set;
		}
		public string PropertyName {
			get; private set;
		}
		public object OldValue {
			get; private set;
		}
		public object NewValue {
			get; private set;
		}
		
		public PropertyChangeEventArgs(object sender, string propertyName, object oldValue,  object newValue) {
			this.Sender = sender;
			this.PropertyName = propertyName;
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}
	}
}
