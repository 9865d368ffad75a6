/*
 * Holds serial port settings and derives a clamped timeout and an Encoding from them;
 * SetDefaultValue overwrites the line settings but keeps a non-blank port name and encoding.
 */
using System;
using System.Text;

namespace Kingdee.BOS.DataEntity
{
	public class KDSerialPortConfig
	{
		public string PortName;
		public int Rate;
		public int Parity;
		public int Bits;
		public int StopBits;
		public int Timeout;
		public string RecDataEndingChars;
		public string EncodingName;

		public int GetTimeout()
		{
			if (Timeout <= 0)
				return -1;
			// Clamps positive values to 500–2000: 100 gives 500, 5000 gives 2000.
			return Math.Min(Math.Max(500, Timeout), 2000);
		}

		public Encoding GetEncoding()
		{
			Encoding result = null;
			if (string.IsNullOrWhiteSpace(EncodingName))
				result = Encoding.GetEncoding("ASCII");
			else
				try
				{
					result = Encoding.GetEncoding(EncodingName);
				}
				catch
				{
					// Any failure to resolve the name falls back to ASCII.
					result = Encoding.GetEncoding("ASCII");
				}
			return result;
		}

		public void SetDefaultValue()
		{
			if (string.IsNullOrWhiteSpace(PortName))
				PortName = "COM2";
			Rate = 9600;
			Parity = 0;
			Bits = 8;
			StopBits = 1;
			Timeout = -1;
			if (string.IsNullOrWhiteSpace(EncodingName))
				EncodingName = "ASCII";
		}
	}
}
