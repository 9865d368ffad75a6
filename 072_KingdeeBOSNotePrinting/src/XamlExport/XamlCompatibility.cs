/*
 * Serializable choice between Silverlight and WPF targets for XAML export.
 */
using System;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
	[Serializable]
	public enum XamlCompatibility { Silverlight, WPF }
}
