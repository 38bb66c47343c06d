/*
 * Holds one device's network settings and the display state that list views bind to. One
 * constructor fills the fields from a '/'-separated device record and throws FormatException when
 * too few fields arrive for the device type; the default constructor only sets a connected state.
 * EqualData, SetDeviceData and UpdateDeviceData compare or copy overlapping but different field
 * sets, and GetFullName and SetDeviceTypeLanguage derive display text from _deviceType, where
 * "Host" is the encoder and "Client" the decoder.
 */
using System;
using System.Windows;

namespace Valtero.DeviceControl
{
    /// <summary>
    /// View側で使用するデータ構造体
    /// </summary>
    public class DeviceData
    {
        /// <summary>
        /// Not set by either constructor; SetDeviceData copies it, while UpdateDeviceData leaves it
        /// untouched.
        /// </summary>
        public string _no { get; set; }

        /// <summary>
        /// シリアル番号
        /// </summary>
        public string _serialNumber { get; set; }

        /// <summary>
        /// macアドレス
        /// </summary>
        public string _macAddress { get; set; }

        /// <summary>
        /// デバイスの種類(送信機か受信機か)
        /// </summary>
        public string _deviceType { get; set; }

        /// <summary>
        /// デバイス名
        /// </summary>
        public string _deviceName { get; set; }
        
        /// <summary>
        /// IPアドレス
        /// </summary>
        public string _ipAddress { get; set; }
        
        /// <summary>
        /// サブネット
        /// </summary>
        public string _subnet { get; set; }

        /// <summary>
        /// ゲートウェイ
        /// </summary>
        public string _gateway { get; set; }

        /// <summary>
        /// マルチキャストIP
        /// </summary>
        public string _multicastIp { get; set; }

        /// <summary>
        /// 動的か静的かのモードを設定
        /// </summary>
        public string _ipMode { get; set; }

        /// <summary>
        /// ビットレート
        /// </summary>
        public string _bitrate { get; set; }

        /// <summary>
        /// ファームバージョン
        /// </summary>
        public string _firmwareVersion { get; set; }

        /// <summary>
        /// OSD設定
        /// </summary>
        public bool _osdEnable { get; set; }

        /// <summary>
        /// 受信元のデバイス
        /// </summary>
        public string _sourceIp { get; set; }

        /// <summary>
        /// 現在接続中の送信機IPアドレス
        /// </summary>
        public string _currentSourceIp { get; set; }

        /// <summary>
        /// 接続中かどうか(切断時)
        /// </summary>
        public string _state { get; set; }

        /// <summary>
        /// 接続状態の文字色
        /// </summary>
        public string _stateColor { get; set; }

        /// <summary>
        /// 操作リストのチェックボックスの判別
        /// </summary>
        public bool _isChecked { get; set; }

        /// <summary>
        /// 表示するアイコンのイメージパス
        /// </summary>
        public Uri _icon { get; set; }

        /// <summary>
        /// 学生グループ用に名前を保存する
        /// </summary>
        public string _groupName { get; set; }

        /// <summary>
        /// 現在のデバイスの構成を確認するのに使用する
        /// </summary>
        public OperationType _operationType { get; set; }

        /// <summary>
        /// デバイスの表示サイズ
        /// </summary>
        public int _widthSize { get; set; }

        /// <summary>
        /// 選択時の枠の色
        /// </summary>
        public string _borderColor { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        public string _backgroundColor { get; set; }

        /// <summary>
        /// デバイスのタイプを多言語化したもの(エンコーダー、デコーダー)
        /// </summary>
        public string _deviceTypeLanguage { get; set; }

        /// <summary>
        /// プロジェクター連携時に切断などのイベントが起きたかどうか
        /// </summary>
        public bool _isDisconnected { get; set; }

        /// <summary>
        /// 操作パネルの文字サイズ
        /// </summary>
        public int _panelFontSize { get; set; }

        /// <summary>
        /// プロジェクター連携時に時間が入っているか
        /// </summary>
        public string _powerSaveSecond { get;set;}


        /// <summary>
        /// 初期化用コンストラクタ
        /// </summary>
        public DeviceData()
        {
            // _stateColor is set only here; the parsing constructor leaves it null.
            _isDisconnected = false;
            _state = Properties.Resources.Setting_On;
            _stateColor = "Green";
        }

        /// <summary>
        /// RecieveDataから編集する用
        /// </summary>
        /// <param name="stringData"></param>
        public DeviceData(string stringData)
        {
            char[] delimiter = {'/'};

            string[] splitData = stringData.Split(delimiter);

            // Indexes up to 8 are read unconditionally, so at least nine fields are needed; index
            // 3 is never read.
            if (splitData.Length <= 8)
            {
                throw new FormatException("device data field count:" + splitData.Length);
            }

            _serialNumber = splitData[0];
            _macAddress = splitData[1];
            _deviceType = splitData[2];
            _deviceName = "";
            // In the record the IP is at index 4, the gateway at 5 and the subnet at 6.
            _ipAddress = splitData[4];
            _subnet = splitData[6];
            _gateway = splitData[5];
            _multicastIp = splitData[7];
            _ipMode = splitData[8];

            if (_deviceType == "Host")
            {
                // A Host record needs at least 11 fields, for the bitrate at index 9 and the
                // firmware at 10.
                if (splitData.Length <= 10)
                {
                    throw new FormatException("device data field count:" + splitData.Length);
                }
                _bitrate = splitData[9];
                _firmwareVersion = splitData[10];
            }
            else if (_deviceType == "Client")
            {
                // A Client record needs at least 19 fields; indexes 9 to 16 are skipped, and the
                // source IP at 17 and the firmware at 18 are read.
                if (splitData.Length <= 18)
                {
                    throw new FormatException("device data field count:" + splitData.Length);
                }
                _sourceIp = splitData[17];
                _firmwareVersion = splitData[18];
            }

            //  Json送信の際に\0を削除しないとデコードの際に失敗により黒画面になる
            int index = _firmwareVersion.IndexOf('\0');
            // Everything from the first NUL onward is cut, so "1.2\0\0" becomes "1.2", and a
            // version with no NUL is kept whole.
            if (index >= 0)
            {
                _firmwareVersion = _firmwareVersion.Substring(0, index);
            }
            _isChecked = false;
            // A parsed record always starts as an unchecked plain device with an empty group name.
            _operationType = OperationType.DEVICE;
            _groupName = "";
            _isDisconnected = false;
            _state = Properties.Resources.Setting_On;
        }

        /// <summary>
        /// Returns true only when every listed field matches by ordinal string or enum equality;
        /// _no, _icon, _isChecked, the colors, the sizes and the other display fields are not
        /// compared, so two items differing only in those count as equal.
        /// </summary>
        public Boolean EqualData(DeviceData data)
        {
            if (_serialNumber != data._serialNumber ||
                _macAddress != data._macAddress ||
                _deviceType != data._deviceType ||
                _deviceName != data._deviceName ||
                _ipAddress != data._ipAddress ||
                _subnet != data._subnet ||
                _gateway != data._gateway ||
                _multicastIp != data._multicastIp ||
                _ipMode != data._ipMode ||
                _bitrate != data._bitrate ||
                _firmwareVersion != data._firmwareVersion ||
                _sourceIp != data._sourceIp ||
                _state != data._state ||
                _operationType != data._operationType ||
                _groupName != data._groupName
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the identity, network, state, icon and grouping fields from data into this
        /// instance; display fields such as _isChecked, the colors, the sizes and
        /// _deviceTypeLanguage keep their current values. ListDataControl uses this to clone a
        /// selected item into a fresh DeviceData.
        /// </summary>
        public void SetDeviceData(DeviceData data)
        {
            _no = data._no;
            _serialNumber = data._serialNumber;
            _macAddress = data._macAddress;
            _deviceType = data._deviceType;
            _deviceName = data._deviceName;
            _ipAddress = data._ipAddress;
            _subnet = data._subnet;
            _gateway = data._gateway;
            _multicastIp = data._multicastIp;
            _ipMode = data._ipMode;
            _bitrate = data._bitrate;
            _firmwareVersion = data._firmwareVersion;
            _sourceIp = data._sourceIp;
            _state = data._state;
            _icon = data._icon;
            _operationType = data._operationType;
            _groupName = data._groupName;
        }

        /// <summary>
        /// Refreshes the network and state fields from data while keeping this item's
        /// _serialNumber, _no, _icon, _operationType and _groupName, so an item keeps its serial
        /// and grouping through an update.
        /// </summary>
        public void UpdateDeviceData(DeviceData data)
        {
            _macAddress = data._macAddress;
            _deviceType = data._deviceType;
            _deviceName = data._deviceName;
            _ipAddress = data._ipAddress;
            _subnet = data._subnet;
            _gateway = data._gateway;
            _multicastIp = data._multicastIp;
            _ipMode = data._ipMode;
            _bitrate = data._bitrate;
            _firmwareVersion = data._firmwareVersion;
            _sourceIp = data._sourceIp;
            _state = data._state;
        }

        /// <summary>
        /// Any type other than "Host" or "Client" leaves _deviceTypeLanguage unchanged.
        /// </summary>
        public void SetDeviceTypeLanguage()
        {
            if (_deviceType == "Host")
            {
                _deviceTypeLanguage = Properties.Resources.Setting_Encoder;
            }
            else if(_deviceType == "Client")
            {
                _deviceTypeLanguage = Valtero.Properties.Resources.Setting_Decoder;
            }
        }

        /// <summary>
        /// Builds a prefix from the device type, then joins IP, name and serial with '/'; a Host
        /// with IP A, name N and serial S gives "[E]A/N/S", and a type other than Host or Client
        /// gets no prefix.
        /// </summary>
        public string GetFullName()
        {
            string fullNameSatrt = "";
            if(this._deviceType == "Host")
            {
                fullNameSatrt = "[E]";
            }else if (this._deviceType == "Client")
            {
                fullNameSatrt = "[D]";
            }
            return fullNameSatrt + _ipAddress + "/" + _deviceName  + "/" + _serialNumber;
        }
    }
}
