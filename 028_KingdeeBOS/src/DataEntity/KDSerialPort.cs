/*
 * Wraps a System.IO.Ports.SerialPort so callers can open a port from a KDSerialPortConfig, write
 * text, bytes or characters, and receive incoming data as hex strings through the AfterReceived
 * callback. Each operation reports success as a bool, and the text of the last failure is kept in
 * ErrMessage and read with GetErrMessage. Init must succeed before writes work, because each write
 * first checks that the port exists and is open. Close and the port's Disposed event both go
 * through CloseSerialPort, which also detaches the event handlers.
 */
using Kingdee.BOS.Resource;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.DataEntity
{
    public class KDSerialPort
    {
        /// <summary>
        /// The single port owned by this instance. Init replaces it, and Close closes it but keeps
        /// the reference, so writes after Close fail the IsOpen check.
        /// </summary>
        private SerialPort _sp = null;

        /// <summary>
        /// 异常信息
        /// </summary>
        private string ErrMessage { get; set; }

        /// <summary>
        /// 读取数据后触发的事件
        /// </summary>
        public Action<KDSerialPortEventArgs> AfterReceived { get; set; }

        /// <summary>
        /// 初始化串口
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public bool Init(KDSerialPortConfig cfg)
        {
            // The previous port is closed first and ErrMessage is cleared afterwards, because
            // CloseSerialPort records a message when there is no port or it is already closed.
            try
            {
                CloseSerialPort(_sp);
                ErrMessage = string.Empty;
                _sp = new SerialPort(cfg.PortName, cfg.Rate, (Parity)cfg.Parity, cfg.Bits, (StopBits)cfg.StopBits);
                _sp.Encoding = cfg.GetEncoding();
                _sp.ReadTimeout = cfg.GetTimeout();
                _sp.WriteTimeout = cfg.GetTimeout();
                // Handlers are attached before Open. If Open throws, the new port stays in _sp
                // unopened, and writes then report the uninitialized-port message.
                _sp.DataReceived += _sp_DataReceived;
                _sp.Disposed += _sp_Disposed;
                // 打开串口
                _sp.Open();
            }
            catch (Exception ex)
            {
                // Only Init clears ErrMessage, so a successful write leaves an older message in
                // place.
                ErrMessage =ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public virtual bool Close()
        {
            return CloseSerialPort(_sp);
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool WriteLine(string value)
        {
            // The same guard opens each write method: a null or closed port fails with a localized
            // message instead of an exception.
            if (_sp == null || !_sp.IsOpen)
            {
                ErrMessage = ResManager.LoadKDString("端口未初始化!", "002025030024324", SubSystemType.BOS);
                return false;
            }
            bool result = false;
            try
            {
                _sp.WriteLine(value);
                result = true;
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Sends count bytes from value, starting at offset. Argument and timeout exceptions from
        /// SerialPort are caught and turned into false.
        /// </summary>
        public virtual bool WriteBytes(byte[] value, int offset, int count)
        {
            if (_sp == null || !_sp.IsOpen)
            {
                ErrMessage = ResManager.LoadKDString("端口未初始化!", "002025030024324", SubSystemType.BOS);
                return false;
            }
            bool result = false;
            try
            {
                _sp.Write(value, offset, count);
                result = true;
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Character version of WriteBytes. The port Encoding set in Init turns the characters into
        /// bytes.
        /// </summary>
        public virtual bool WriteChars(char[] value, int offset, int count)
        {
            if (_sp == null || !_sp.IsOpen)
            {
                ErrMessage = ResManager.LoadKDString("端口未初始化!", "002025030024324", SubSystemType.BOS);
                return false;
            }
            bool result = false;
            try
            {
                _sp.Write(value, offset, count);
                result = true;
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 获取异常信息
        /// </summary>
        /// <returns></returns>
        public string GetErrMessage()
        {
            return ErrMessage;
        }

        /// <summary>
        /// 陈放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _sp_Disposed(object sender, EventArgs e)
        {
            // Runs when the SerialPort is disposed. The cast yields null for any other sender, and
            // CloseSerialPort then just records a message.
            var sp = sender as SerialPort;
            CloseSerialPort(sp);
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <param name="sp"></param>
        /// <returns></returns>
        private bool CloseSerialPort(SerialPort sp)
        {
            bool result = false;
            try
            {
                // A port that is null or not open is left alone, and the call returns false with a
                // message naming which case applied. Handlers are removed only after a successful
                // Close, so a port that never opened keeps the handlers attached by Init.
                if (sp != null && sp.IsOpen == true)
                {

                    sp.Close();
                    result = true;
                    sp.DataReceived -= _sp_DataReceived;
                    sp.Disposed -= _sp_Disposed;
                }
                else
                {
                    ErrMessage =  sp==null?"Serial port varial is null!": "Serial port is closed!";
                }
            }
            catch (Exception ex)
            {
                // The stack trace is appended here and in _sp_DataReceived, while Init and the
                // write methods keep only the exception message.
                ErrMessage = string.Format("{0}{1}", ex.Message, ex.StackTrace);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 接收数据后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            
            try
            {
                var sp = sender as SerialPort;
                if (sp == null)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                // On an Eof event the value is the literal text Eof. Otherwise every byte
                // currently buffered is read and written as two uppercase hex digits; for example,
                // bytes 0x0D 0x0A become "0D0A".
                if (e.EventType == SerialData.Eof)
                {
                    sb.Append("Eof");
                }
                else
                {
                    byte[] buffer = new byte[sp.BytesToRead];
                    sp.Read(buffer, 0, buffer.Length);
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        sb.Append(buffer[i].ToString("X2"));
                    }
                }
                string val = sb.ToString();
                // SerialPort raises DataReceived on a secondary thread, so the AfterReceived
                // callback runs on that thread, not the caller's.
                if (AfterReceived != null)
                {
                    // The event args carry an empty key, the type name "String", the text built
                    // above, and the SerialData kind as an integer, which overwrites the
                    // constructor's default of 1.
                    var args = new KDSerialPortEventArgs("", typeof(string).Name, val);
                    args.ReceivedDataType = (int)e.EventType;
                    AfterReceived.Invoke(args);
                }
            }
            catch (Exception ex)
            {
                // Failures while reading or inside the callback are swallowed here and only
                // recorded in ErrMessage.
                ErrMessage = string.Format("{0}{1}", ex.Message, ex.StackTrace);
                return;
            }
        }


    }
}
