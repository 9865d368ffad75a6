/*
 * Lowercase counterpart of the uppercase resource, with the same singleton and getters. It uses
 * digits 一 to 九, ○ for zero, units 十百千 and '.' as the point, and keeps the same group markers and
 * minus sign.
 */
using System;

namespace Kingdee.BOS.NumFormatTran
{
	/// <summary>
	/// <P> 中文数字小写,<br>
	/// 如: 一二三四
	/// </summary>
	public class PRCChineseNumberResource : INumberResource
	{
		private static char[] numbers = new char[10] { '○', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
		private static char[] units = new char[4] { ' ', '十', '百', '千' };

		private static char[] groups = new char[4] { ' ', '万', '亿', '兆' };
		private static char point = '.';

		private static char minus = '负'; //负

		private static INumberResource instance;
		private static System.Object syncLock = new System.Object();

		/// <summary>
		/// Uses the same double-checked locking as the uppercase resource, so threads racing on the
		/// first call still get one instance.
		/// </summary>
		public static INumberResource getInstance()
		{
			if (instance == null)
			{
				lock (syncLock)
				{
					if (instance == null)
					{
						instance = new PRCChineseNumberResource();
					}
				}
			}

			return instance;
		}

		private PRCChineseNumberResource()
		{
		}

		public char getNumber(int i)
		{
			return numbers[i];
		}
		public char getMinus()
		{
			return minus;
		}
		public char getUnit(int i)
		{
			return units[i];
		}
		public char getGroup(int i)
		{
			return groups[i];
		}
		public char getPoint()
		{
			return point;
		}

	}
}
