/*
 * Wraps a SerialPort for exchanging hex frames with the device. openSerial sets up and opens the
 * port and attaches comm_DataReceived. That handler collects incoming bytes in buffer until a
 * frame is complete, then passes the frame as an upper-case hex string to the receiveString
 * delegate. sendData turns a hex string into raw bytes, or writes plain text ending in CRLF.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace WpfMg2240.cls
{
    public class SerialComm
    {
        private SerialPort comm = new SerialPort();
        private StringBuilder builder = new StringBuilder(); 

        /// <summary>
        /// Received bytes build up here across DataReceived events until a frame is complete or is
        /// discarded.
        /// </summary>
        private List<Byte> buffer = new List<byte>(1024);
        private string lastData = ""; 
        public delegate void receiveData(string data);
        public receiveData receiveString;
        public String commName { get; set; }
        /// <summary>
        /// 得到SerialPort对象
        /// </summary>
        public SerialPort getComm
        {
            get { return comm; }
        }
        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="commName"></param>
        /// <param name="baud"></param>
        /// <returns></returns>
        public bool openSerial(string commName, int baud)
        {
            bool isSuccess = false;
            this.commName = commName;
            // If the port is already open its settings are left unchanged and false is returned.
            if (!comm.IsOpen)
            {
                comm.PortName = commName;
                comm.BaudRate = baud;
                comm.ReadBufferSize = 1024*2;

                try
                {
                    comm.Open();
                    isSuccess = true;
                }
                catch (Exception)
                {
                    isSuccess = false;
                }
            }
            // NewLine is the terminator that WriteLine appends in sendData's text mode.
            comm.NewLine = "\r\n";
            comm.RtsEnable = true;
            comm.DataReceived += comm_DataReceived;
            return isSuccess;
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public bool closeSerial()
        {
            bool isSuccess = false;

            try
            {
                comm.Close();
                isSuccess = true;
            }
            catch (Exception)
            {
                isSuccess = false;
            }

            return isSuccess;
        }
        /// <summary>
        /// 串口数据接收委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

            // SerialPort raises DataReceived on a secondary thread, so receiveString also runs on
            // that thread.
            int n = comm.BytesToRead;
            byte[] buf = new byte[n];
            comm.Read(buf, 0, n);
            //序列化
            buffer.AddRange(buf);
            // More than three bytes are needed before the marker and the two length bytes can be
            // checked.
            while (buffer.Count > 3){
                if (buffer[0] == 0x93 || buffer[0] == 0x96 || buffer[0] == 0x95 || buffer[0] == 0x99 || buffer[0] == 0x97 || buffer[0] == 0x85 || buffer[0] == 0x86)
                {
                    if (buffer[0] == 0x97) { 
                        // For 0x97 frames the length is big-endian in bytes 1 and 2, e.g. 97 00 39
                        // means 57, and it is compared with the whole buffer, marker included.
                        int dataLen = (buffer[1] << 8) | buffer[2];
                        if (buffer.Count < dataLen)
                        {
                            break;
                        }
                    }
                    // A frame counts as complete only when the most recent byte is 0x55; otherwise
                    // the loop exits and waits for more data.
                    if (buffer[buffer.Count - 1] != 0x55)
                    {
                        break;
                    }
                    builder.Clear();
                    // The whole buffer becomes upper-case hex pairs, e.g. bytes 95 01 55 become
                    // "950155".
                    foreach (Byte b in buffer)
                    {
                        builder.Append(b.ToString("X2"));
                    }
                    if (receiveString != null)
                    {
                        receiveString(builder.ToString());
                    }
                    buffer.Clear();
                }else {
                    // A first byte outside the listed markers discards everything received so far.
                    buffer.Clear();
                    return;
                }
                
            }
        }
        /// <summary>
        /// 发送字符串
        /// </summary>
        /// <param name="str"></param>
        public void sendData(string str,bool hex)
        {
            if (hex)
            {
                // Each pair of hex digits is taken in either case and other characters are
                // skipped, so "97 0a,55" becomes 0x97, 0x0A, 0x55 and an odd trailing digit is
                // dropped.
                Regex regex = new Regex(@"(?i)[\da-f]{2}");//正则表达式用于匹配字符串中的字符。
                MatchCollection matches = regex.Matches(str);//在指定的输入字符串中搜索正则表达式的所有匹配项。
                List<byte> buffer = new List<byte>();//列出byte集合。
                foreach(Match match in matches)//先进行匹配列表，将获取到的数据写入缓存中。
                {
                    buffer.Add(Byte.Parse(match.ToString(),System.Globalization.NumberStyles.HexNumber));
                }
                // A write failure, including the 1000 ms timeout, is printed and returns before
                // the "Send" log line.
                try {
                    comm.WriteTimeout = 1000;//设置超时
                    // Bytes are written only when the port is open and str differs from lastData.
                    if (comm.IsOpen && !lastData.Equals(str))//判断打开并串口并且将上次的数据只能发送一次。
                    {
                        comm.Write(buffer.ToArray(), 0, buffer.Count);//USB发送给线程。
                        
                    }
                } catch (Exception exp) { Console.WriteLine(exp); return; }
            } else {
                // Text mode writes str followed by NewLine and has no exception handling.
                comm.WriteLine(str);
            }
            Console.WriteLine("Send===========" + str);
        }

        /// <summary>
        /// Each UTF-16 character becomes four hex digits, so "Hi" gives "00480069".
        /// </summary>
        public static string Encode(string strEncode)
        {
            //创建返回的字符串
            string strEnd = "";
            //将字符串转换成字符数组
            char[] c = strEncode.ToCharArray();
            //遍历字符串中的字符
            foreach (char ch in c)
            {
                //获取字符编码为16进制数据
                short intAsciiCode = (short)(ch);
                //将编码转成字符串
                strEnd += intAsciiCode.ToString("X4");
            }

            //返回拼接的字符串
            return strEnd;
        }
    }
}
