/*
 * Normalises whitespace in imported base-data numbers and large-text titles, depending on a global
 * configuration switch.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.Util
{
	public static class ImportExportUtil
	{
		public static string FormatNumber4Import(this BaseDataField bdField, string oriNumValue)
		{
			// TrimEnd with an empty array strips trailing whitespace. When the switch is on, lot
			// and base-data text fields keep the value as is and other fields lose only trailing
			// space. When it is off, both ends are trimmed.
			if (KDConfiguration.Current.IsImportBlankSpaceEnabled)
			{
				if (bdField is LotField || bdField is BaseDataTextField)
				{
					return oriNumValue;
				}
				return oriNumValue.TrimEnd(new char[0]);
			}
			else
			{
				return oriNumValue.Trim();
			}
		}

		public static string FormatTitle4Import(this LargeTextField ltField, string oriTitle)
		{
			// Titles are trimmed only at the end, and only while the switch is on.
			if (KDConfiguration.Current.IsImportBlankSpaceEnabled)
			{
				return oriTitle.TrimEnd(new char[0]);
			}
			else
			{
				return oriTitle;
			}
		}
	}
}
