/*
 * Builds outgoing packets as "[PC][destination]command=data", the format ConvertReceiveData
 * parses.
 */
namespace Valtero.DeviceControl
{
    /// <summary>
    /// 各データのやり取りで使用する通信フォーマット
    /// </summary>
    class PacketMaker
    {
        public string Make(string destination, string command, string data = "")
        {
            return string.Format("[PC][{0}]{1}={2}", destination, command, data);
        }
    }
}
