/*
 * Serializable event data passed to KDSerialPort.AfterReceived. It carries a key, a data type
 * name, a value, a row number and the kind of data received.
 */
using System;

namespace Kingdee.BOS.DataEntity
{
    [Serializable]
    public class KDSerialPortEventArgs : EventArgs
    {
        public string Key { get; set; }
        public string DataType { get; set; }
        public Object Value { get; set; }


        public int Row { get; set; }

        public int ReceivedDataType { get; set; }

        public KDSerialPortEventArgs()
        {
        }

        public KDSerialPortEventArgs(string key, string dataType, object value)
        {
            this.Key = key;
            this.DataType = dataType;
            this.Value = value;
            // Defaults ReceivedDataType to 1. KDSerialPort overwrites it with the SerialData kind.
            this.ReceivedDataType = 1;
        }

    }
}
