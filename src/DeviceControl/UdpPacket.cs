/*
 * Sends and receives text packets over IP multicast with two UDP sockets, one connected to the
 * group's send port and one bound to the reply port. The group address and both ports come from
 * the settings ini chosen by ApplicationTypeControl. InitUdpSocket must run before SendPacket,
 * PacketReceive or FinalizeSocket, since it creates the sockets and picks the adapter.
 * PacketReceive then starts a receive that ReceiveCallback re-arms after every datagram, parsing
 * each one into ConvertReceiveData for the callback set by SetCallBackNext.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Valtero.Util.Ini;
using Valtero.Util;
using Valtero.Common;

namespace Valtero.DeviceControl
{
    /// <summary>
    /// UDP通信を行う
    /// </summary>
    public class UdpPacket
    {
        /// <summary>
        /// Datagrams are read into this fixed buffer, which the receive loop reuses and clears
        /// after each packet.
        /// </summary>
        public const int RECEIVE_BUFFER_SIZE = 1024;
        CallbackNext _callbackNext { get; set; }
        public string MULTICAST_GROUP = "225.100.0.0";
        public int MULTICAST_RECV_PORT = 10101;
        public int MULTICAST_SEND_PORT = 10100;
        /// <summary>
        /// Replaced by the chosen adapter's IPv4 address in InitUdpSocket; it stays at the loopback
        /// value when no adapter qualifies.
        /// </summary>
        public string _userIp = "127.0.0.1";
        public Socket listener = null;
        public Socket sender = null;
        public IPEndPoint localEp = null;
        public IPEndPoint remoteEp = null;
        byte[] receiveBuffer = new byte[RECEIVE_BUFFER_SIZE];

        public UdpPacket()
        {
            ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
            IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
            MULTICAST_GROUP = iniFile.IniReadValue("Setting", "MulticastGroup", MULTICAST_GROUP);
            // int.Parse throws when the ini holds a non-numeric port.
            MULTICAST_SEND_PORT = int.Parse(iniFile.IniReadValue("Setting", "MulticastQueryPort", MULTICAST_SEND_PORT.ToString()));
            MULTICAST_RECV_PORT = int.Parse(iniFile.IniReadValue("Setting", "MulticastQueryReplyPort", MULTICAST_RECV_PORT.ToString()));
        }

        /// <summary>
        /// callbackで実行する処理を設定する
        /// </summary>
        /// <param name="callbackNext">実行する処理</param>
        public void SetCallBackNext(CallbackNext callbackNext)
        {
            _callbackNext = callbackNext;
        }

        /// <summary>
        /// 通信を行うためのソケットを初期化する
        /// </summary>
        /// <param name="ipAddress">使用するネットワークアダプタのIPアドレス</param>
        public void InitUdpSocket(string ipAddress = "")
        {
            localEp = new IPEndPoint(IPAddress.Any, MULTICAST_RECV_PORT);
            remoteEp = new IPEndPoint(IPAddress.Parse(MULTICAST_GROUP), MULTICAST_SEND_PORT);

            // 送信用ソケットの設定
            sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            sender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 16);
            // Connecting fixes the default peer as the group's send port; SendPacket still passes
            // remoteEp explicitly.
            sender.Connect(remoteEp);

            // 受信用ソケットの設定
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            listener.ExclusiveAddressUse = false;
            // Address reuse lets other sockets on this machine bind the same reply port.
            listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Bind(localEp);

            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            UnicastIPAddressInformation unicastIpInfo = null;
            IPv4InterfaceProperties ipv4Properties = null;
            Boolean isIPType = true;

            foreach (NetworkInterface adapter in adapters)
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();
                // Adapters that are down, have Loopback in their name, lack multicast support or
                // have no multicast addresses are skipped.
                if (adapter.OperationalStatus != OperationalStatus.Up ||
                    adapter.Name.Contains("Loopback") ||
                    !adapter.SupportsMulticast || 
                    !adapter.GetIPProperties().MulticastAddresses.Any())
                {
                    continue; 
                }

                IPv4InterfaceProperties adapterProperties = adapter.GetIPProperties().GetIPv4Properties();
                if (adapterProperties == null)
                {
                    continue;
                }

                foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses)
                {
                    // The first IPv4 address on a qualifying adapter becomes the fallback choice,
                    // and the flag stops later adapters from replacing it.
                    if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork && isIPType)
                    {
                        isIPType = false;
                        ipv4Properties = adapterProperties;
                        unicastIpInfo = unicastIPAddressInformation;
                    }

                    // An exact match with the requested ipAddress overrides the fallback; with the
                    // default empty ipAddress nothing matches, so the first qualifying IPv4
                    // address is used.
                    if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork && 
                        unicastIPAddressInformation.Address.ToString() == ipAddress)
                    {
                        ipv4Properties = adapterProperties;
                        unicastIpInfo = unicastIPAddressInformation;
                        break;
                    }
                }
            }

            if (ipv4Properties != null && unicastIpInfo != null)
            {
                // The multicast interface option takes the adapter index in network byte order, so
                // outgoing packets leave through the chosen adapter while the listener joins the
                // group on that adapter's address.
                sender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.HostToNetworkOrder(ipv4Properties.Index));
                listener.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(MULTICAST_GROUP), unicastIpInfo.Address));

                _userIp = unicastIpInfo.Address.ToString();
            }
        }

        /// <summary>
        /// 通信を終了、ソケットを解放する
        /// </summary>
        public void FinalizeSocket()
        {
            sender.Close();
            listener.Close();
        }

        /// <summary>
        /// パケットを送信する
        /// </summary>
        /// <param name="message">送信するデータ</param>
        public void SendPacket(string message)
        {
            // ASCII encoding turns any non-ASCII character into '?'.
            byte[] sendData = System.Text.Encoding.ASCII.GetBytes(message);
            Console.WriteLine(message);

            try
            {
                // Send failures are only written to the console and are not rethrown.
                sender.SendTo(sendData, SocketFlags.None, remoteEp);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// パケットを受信する 
        /// </summary>
        public void PacketReceive()
        {
            // The endpoint here only sets the address family; EndReceiveFrom in ReceiveCallback
            // fills in the actual sender.
            EndPoint endPoint = remoteEp;
            try
            {
                listener.BeginReceiveFrom(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, ref endPoint, new AsyncCallback(ReceiveCallback), this);
            }
            catch (Exception e)
            {
                Debug.Print("UdpPacket : " + e.ToString());
            }
        }

        /// <summary>
        /// パケット解析
        /// </summary>
        /// <param name="result"></param>
        public void ReceiveCallback(IAsyncResult result)
        {
            // AsyncState is the instance that PacketReceive passed as this.
            UdpPacket udpTelegram = (UdpPacket)result.AsyncState;
            EndPoint endPoint = udpTelegram.remoteEp;

            int receiveSize;

            try
            {
                receiveSize = udpTelegram.listener.EndReceiveFrom(result, ref endPoint);
            }
            catch (Exception e)
            {
                Debug.Print("UdpPacket : " + e.ToString());
                // A failed receive still re-arms the loop before returning, so one bad receive
                // does not stop listening.
                udpTelegram.PacketReceive();
                return;
            }

            string receiveString;

            receiveString = System.Text.Encoding.ASCII.GetString(udpTelegram.receiveBuffer, 0, receiveSize);
            // Newlines are removed everywhere in the text, not only at the end.
            receiveString = receiveString.Replace("\n", string.Empty);

            try
            {
                ConvertReceiveData convertReceiveData = new ConvertReceiveData(receiveString);

                // The callback runs on the thread that completes the receive, not on the UI
                // thread.
                if (_callbackNext != null)
                    _callbackNext(convertReceiveData);
            }
            catch (FormatException e)
            {
                Debug.Print("UdpPacket : " + e.ToString());
            }

            Array.Clear(udpTelegram.receiveBuffer, 0, udpTelegram.receiveBuffer.Length);
            udpTelegram.PacketReceive();
        }
    }
}
