/*
 * Holds what a workflow chart needs: the designer XML and per-activity state, tooltip, item-name
 * maps and routing pairs, all keyed by integer ids.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
	[Serializable]
	public class WorkflowChartMetaData
	{
		public string DesignerXml { get; set; }

		public Dictionary<int, int> DictActivityState { get; set; }

		/// <summary>
		/// A list of pairs, not a dictionary, so one activity can appear in several routes.
		/// </summary>
		public List<KeyValuePair<int, int>> ActivityRouter { get; set; }

		public Dictionary<int, string> DictActivityToolTip { get; set; }

		public Dictionary<int, string> DictItemName { get; set; }

		public WorkflowChartMetaData()
		{
			// Every collection starts empty, so callers can add entries without checking for null.
			DictActivityState = new Dictionary<int, int>(10);
			ActivityRouter = new List<KeyValuePair<int, int>>(10);
			DictActivityToolTip = new Dictionary<int, string>(10);
			DictItemName = new Dictionary<int, string>(10);
		}
	}
}
