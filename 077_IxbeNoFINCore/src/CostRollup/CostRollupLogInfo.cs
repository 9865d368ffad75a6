/*
 * Records how long one cost rollup item took: its start time, its name and the elapsed time in
 * whole seconds. The stopwatch constructor reads a shared stopwatch and then resets it, leaving it
 * stopped at zero, so one stopwatch can time items one after another.
 */
using System;
using System.Diagnostics;

namespace IxbeNo.FIN.Core.CostRollup
{
	public class CostRollupLogInfo
	{
		private DateTime _startExeTime;

		private string _costRollupItem;

		private long _usedTime;

		public CostRollupLogInfo()
		{
		}

		public CostRollupLogInfo(DateTime startExeTime, string costRollupItem, Stopwatch stopwatch)
		{
			_startExeTime = startExeTime;
			_costRollupItem = costRollupItem;
			stopwatch.Stop();
			// Integer division truncates to whole seconds, so 2999 ms is stored as 2 and anything
			// under one second as 0.
			_usedTime = stopwatch.ElapsedMilliseconds / 1000;
			stopwatch.Start();
			stopwatch.Reset();
		}

		public CostRollupLogInfo(DateTime startExeTime, string costRollupItem, long usedTime)
		{
			_startExeTime = startExeTime;
			_costRollupItem = costRollupItem;
			_usedTime = usedTime;
		}

		public DateTime StartExeTime
		{
			get
			{
				return _startExeTime;
			}
			set
			{
				_startExeTime = value;
			}
		}

		public string CostRollupItem
		{
			get
			{
				return _costRollupItem;
			}
			set
			{
				_costRollupItem = value;
			}
		}

		public long UsedTime
		{
			get
			{
				return _usedTime;
			}
			set
			{
				_usedTime = value;
			}
		}
	}
}
