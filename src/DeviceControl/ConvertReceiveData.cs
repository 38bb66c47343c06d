/*
 * Parses one received text packet of the form "[sender][destination]command=data" into its parts
 * in the constructor, which throws FormatException when a bracket pair or the '=' is missing;
 * UdpPacket.ReceiveCallback builds one of these for each datagram and hands it to the registered
 * callback.
 */
using System;

namespace Valtero.DeviceControl
{
    /// <summary>
    /// 受信したデータを管理する
    /// </summary>
    public class ConvertReceiveData
    {
        /// <summary>
        /// 要求先IP
        /// </summary>
        public string _sender { get; set; }

        /// <summary>
        /// 返答先IP
        /// </summary>
        public string _destination { get; set; }

        /// <summary>
        /// コマンド
        /// </summary>
        public string _command { get; set; }

        /// <summary>
        /// ダウンロードコマンドなどに付随するデータ部分
        /// </summary>
        public string _data { get; set; }

        /// <summary>
        /// The data part split on '/'; an empty data part gives a one-element array holding an
        /// empty string.
        /// </summary>
        public string[] _dataSplit { get; set; }

        /// <summary>
        /// The whole packet text as it arrived, kept before the pieces below are cut off.
        /// </summary>
        public string _original { get; set; }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertReceiveData(string receiveData)
        {
            _original = receiveData;
            int startIndex = receiveData.IndexOf("[");
            int endIndex = receiveData.IndexOf("]");

            // Each bracket is found by its first occurrence, so a ']' that comes before the first
            // '[' also counts as a malformed packet.
            if (startIndex < 0 || endIndex < 0 || endIndex < startIndex)
            {
                System.Console.WriteLine("error packet  startIndex:" + startIndex + "| endIndex" + endIndex);
                throw new FormatException("error packet  startIndex:" + startIndex + "| endIndex" + endIndex);
            }

            _sender = receiveData.Substring(startIndex + 1, endIndex - startIndex - 1);
            // The remainder after the first ']' is searched again, so the second bracket pair
            // becomes the destination; for example "[PC][A]CMD=x/y" gives sender "PC", destination
            // "A", command "CMD", data "x/y" and split ["x","y"].
            receiveData = receiveData.Substring(endIndex + 1);

            startIndex = receiveData.IndexOf("[");
            endIndex = receiveData.IndexOf("]");

            if (startIndex < 0 || endIndex < 0 || endIndex < startIndex)
            {
                System.Console.WriteLine("error packet  startIndex:" + startIndex + "| endIndex" + endIndex);
                throw new FormatException("error packet  startIndex:" + startIndex + "| endIndex" + endIndex);
            }

            _destination = receiveData.Substring(startIndex + 1, endIndex - startIndex - 1);
            receiveData = receiveData.Substring(endIndex + 1);

            endIndex = receiveData.IndexOf("=");
            if (endIndex < 0)
            {
                System.Console.WriteLine("error packet  command separator not found");
                throw new FormatException("error packet  command separator not found");
            }
            // The command ends at the first '=', so any later '=' stays inside the data.
            _command = receiveData.Substring(0, endIndex);

            _data = receiveData.Substring(endIndex + 1);

            _dataSplit = _data.Split('/');
        }
    }
}
