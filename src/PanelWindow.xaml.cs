using Valtero.Common;
using Valtero.DeviceControl;
using Valtero.Properties;
using Valtero.Util;
using Valtero.Util.DrawArrowLine;
using Valtero.Util.Ini;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Valtero
{
	public partial class PanelWindow : Window
	{
		private ArrowManager _arrowManager;

		private ApplicationTypeControl.ApplicationType _applicationType;

		public TextBox _textBoxEdidData;

		public AllDeviceDataList _allDeviceDataList;

		private FastInputDefence _fastInputDefence;

		private int test = 0;

		public UdpPacket _udp { get; set; }

		public bool _isMute { get; set; }

		public bool _isIntegrate { get; set; }

		public bool _isChangeIntegrate { get; set; }

		public SettingWindow _settingWindow { get; set; }

		public bool _isDuplicateRunApplication { get; set; }

		public PanelWindow()
		{
			this.InitializeComponent();
			VbUtil vbUtil = new VbUtil();
			vbUtil.CreateFolder(DefaultInformation._iniPath);
			this._arrowManager = new ArrowManager(this.Canvas);
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + applicationTypeControl.GetDevicesIniFileName());
			this._allDeviceDataList = deviceIni.LoadAllDeviceDataList();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			string text = iniFile.IniReadValue("Setting", "SelectedIpAddress");
			this._udp = new UdpPacket();
			// An empty address is passed when the setting is missing from the ini file.
			if (text == null)
			{
				text = "";
			}
			this._udp.InitUdpSocket(text);
			this._udp.SetCallBackNext(new CallbackNext(this.CallbackNext));
			this._udp.PacketReceive();
			// The broadcast request is sent after the receive loop is started, so replies are not
			// missed.
			this._udp.SendPacket("[PC][ALL]REQUEST_GET_NETWORK_INFO=");
			Thread thread = new Thread(new ThreadStart(this.RunPingCheck));
			thread.Start();
			// Stays true until WindowLoaded finishes, so a window closed before loading ends does
			// not reset or save devices.
			this._isDuplicateRunApplication = true;
			this._fastInputDefence = new FastInputDefence();
		}

		/// <summary>
		/// Background loop that pings every known device every 5 seconds and marks it on or off. It
		/// never ends and relies on Environment.Exit in WindowClosing to stop.
		/// </summary>
		private void RunPingCheck()
		{
			VbUtil vbUtil = new VbUtil();
			vbUtil.SetTestJapaness();
			for (; ; )
			{
				Thread.Sleep(5000);
				for (int i = 0; i < 6; i++)
				{
					// Index 0..5 picks one of the six device lists in turn; the initial value only
					// covers the compiler's definite-assignment check.
					DeviceDataList deviceDataList = this._allDeviceDataList._searchInput;
					if (i == 0)
					{
						deviceDataList = this._allDeviceDataList._searchInput;
					}
					else if (i == 1)
					{
						deviceDataList = this._allDeviceDataList._searchOutput;
					}
					else if (i == 2)
					{
						deviceDataList = this._allDeviceDataList._input;
					}
					else if (i == 3)
					{
						deviceDataList = this._allDeviceDataList._output;
					}
					else if (i == 4)
					{
						deviceDataList = this._allDeviceDataList._studentOutput;
					}
					else if (i == 5)
					{
						deviceDataList = this._allDeviceDataList._otherClassroomsOutput;
					}
					bool flag = false;
					// The UI thread changes these lists, so a copy taken there is walked.
					foreach (DeviceData deviceData in base.Dispatcher.Invoke(() => deviceDataList.ToList()))
					{
						try
						{
							using Ping ping = new Ping();
							PingReply pingReply = ping.Send(deviceData._ipAddress);
							if (pingReply.Status == IPStatus.Success)
							{
								// The setting window is refreshed only when some device changed
								// state, not on every ping.
								if (deviceData._isDisconnected)
								{
									flag = true;
								}
								deviceData._isDisconnected = false;
								deviceData._state = Properties.Resources.Setting_On;
							}
							else
							{
								if (!deviceData._isDisconnected)
								{
									flag = true;
								}
								deviceData._isDisconnected = true;
								deviceData._state = Properties.Resources.Setting_Off;
							}
						}
						catch (PingException)
						{
						}
					}
					// This runs on the ping thread, not the UI thread.
					if (flag && this._settingWindow != null)
					{
						this._settingWindow.RefreshDeviceList();
					}
				}
			}
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			VbUtil vbUtil = new VbUtil();
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			this._applicationType = applicationTypeControl.GetApplicationType();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			this.SetUiByApplicationType(this._applicationType);
			string text = iniFile.IniReadValue("Setting", "IsIntegrate").ToLower();
			this._isIntegrate = vbUtil.StringToBool(text);
			this.SetIntegrateImage(this._isIntegrate);
			this.DrawDeviceList();
			this.RefreshDeviceControl();
			// Loading is finished here, so closing now cancels routes and saves.
			this._isDuplicateRunApplication = false;
			vbUtil.CreateFolder(DefaultInformation._iniPath);
			// Replaces the ArrowManager made in the constructor on the same canvas.
			this._arrowManager = new ArrowManager(this.Canvas);
			string text2 = iniFile.IniReadValue("Setting", "IsMute").ToLower();
			this._isMute = vbUtil.StringToBool(text2);
			DeviceCommand deviceCommand = new DeviceCommand();
			// The saved mute state is sent again on every start so the devices match the button.
			deviceCommand.SendMuteMessage(this._isMute, this._udp);
			this.SetMuteImage(this._isMute);
		}

		private void WindowClosing(object sender, CancelEventArgs e)
		{
			if (!this._isDuplicateRunApplication)
			{
				ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
				FileInfo fileInfo = new FileInfo(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
				// An active-learning panel that has a saved default goes back to that default on
				// close; otherwise all routes are cancelled, sent and saved.
				if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.ACTIVE_LEARNING && fileInfo.Exists)
				{
					this.ActiveLearningReset(null);
				}
				else
				{
					this.SetAllCancel();
					this.SendDeviceSetting();
					this.SaveAllDeviceDataList();
				}
			}
			// Ends the process so the ping thread, which loops forever, cannot keep it alive.
			Environment.Exit(0);
		}

		public void SetUiByApplicationType(ApplicationTypeControl.ApplicationType type)
		{
			if (type == ApplicationTypeControl.ApplicationType.ACTIVE_LEARNING)
			{
				this.ButtonIntegrate.Visibility = Visibility.Collapsed;
				this.ButtonReset.Visibility = Visibility.Visible;
			}
		}

		private void SetIntegrateImage(bool isIntegrate)
		{
			VbUtil vbUtil = new VbUtil();
			if (isIntegrate)
			{
				this.ImageIntegrate.Source = vbUtil.GetBitmapImageFromFilePath("/Images/header/btn02_integrate.png");
			}
			else
			{
				this.ImageIntegrate.Source = vbUtil.GetBitmapImageFromFilePath("/Images/header/btn02_standalone.png");
			}
		}

		private void SetMuteImage(bool isMute)
		{
			VbUtil vbUtil = new VbUtil();
			if (!isMute)
			{
				this.ImageMute.Source = vbUtil.GetBitmapImageFromFilePath("/Images/header/btn03_on.png");
			}
			else
			{
				this.ImageMute.Source = vbUtil.GetBitmapImageFromFilePath("/Images/header/btn03_off.png");
			}
		}

		private void SetSchoolName()
		{
			string text = "DefaultSchoolName";
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			string text2 = iniFile.IniReadValue("Setting", "SchoolName", text);
			// The key is missing when the sentinel comes back, so the localized default is written
			// back to the ini file.
			if (text2 == text)
			{
				text2 = Properties.Resources.DefaultSchoolName;
				iniFile.IniWriteValue("Setting", "SchoolName", text2);
			}
			this.TextBlockSchoolName.Text = text2;
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
		{
			base.WindowState = WindowState.Minimized;
		}

		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			base.DragMove();
		}

		private void CallbackNext(ConvertReceiveData convertReceiveData)
		{
			this.Operation(convertReceiveData);
		}

		private void Operation(ConvertReceiveData convertReceiveData)
		{
			ResultMessage resultMessage = new ResultMessage();
			string command = convertReceiveData._command;
			switch (command)
			{
			case "RESPONSE_GET_NETWORK_INFO":
				this.SyncDeviceDataList(convertReceiveData);
				break;
			case "RESPONSE_IPDC_PAIRING_NETWORK_INFO":
				break;
			default:
				switch (command)
				{
				case "RESPONSE_GET_EDID_INFO":
				case "RESPONSE_GET_EDID":
					this.SetEdidData(convertReceiveData);
					break;
				case "RESPONSE_SET_EDID_INFO":
				case "RESPONSE_SET_DEFAULT_HDMI_INFO":
				case "RESPONSE_SET_CUSTOM_EDID":
				case "RESPONSE_SET_DEFAULT_EDID_HDMI_2K":
				case "RESPONSE_SET_DEFAULT_EDID_HDMI_4K":
					resultMessage.SetEdidResult(convertReceiveData);
					break;
				case "RESPONSE_GET_DELAY_BEFORE_DISPLAY_GOES_TO_POWER_SAVING":
					this.SyncPowerSaveSecond(convertReceiveData);
					break;
				}
				break;
			}
			// Network-info replies are left out of the console log because many arrive after each
			// broadcast.
			if (convertReceiveData._command != "RESPONSE_GET_NETWORK_INFO")
			{
				Console.WriteLine(convertReceiveData._original);
			}
		}

		/// <summary>
		/// Handles one network-info reply by merging the device it reports into the search lists.
		/// </summary>
		private void SyncDeviceDataList(ConvertReceiveData convertReceiveData)
		{
			DeviceData deviceData = new DeviceData(convertReceiveData._data);
			DeviceDataList deviceDataList = new DeviceDataList();
			DeviceDataList deviceDataList2;
			// A "Host" reply is counted as an input device; anything else is counted as an output.
			if (deviceData._deviceType != "Host")
			{
				foreach (DeviceData item in this._allDeviceDataList._searchOutput)
				{
					deviceDataList.Add(item);
				}
				foreach (DeviceData item2 in this._allDeviceDataList._output)
				{
					deviceDataList.Add(item2);
				}
				foreach (DeviceData item3 in this._allDeviceDataList._studentOutput)
				{
					deviceDataList.Add(item3);
				}
				foreach (DeviceData item4 in this._allDeviceDataList._otherClassroomsOutput)
				{
					deviceDataList.Add(item4);
				}
				deviceDataList2 = this._allDeviceDataList._searchOutput;
			}
			else
			{
				foreach (DeviceData item5 in this._allDeviceDataList._searchInput)
				{
					deviceDataList.Add(item5);
				}
				foreach (DeviceData item6 in this._allDeviceDataList._input)
				{
					deviceDataList.Add(item6);
				}
				deviceDataList2 = this._allDeviceDataList._searchInput;
			}
			PanelWindow.MyDelegate method = delegate ()
			{
				// The lookup covers every list of the same kind, so a device that is already known
				// in any of them is not added again; for a known device only its firmware version
				// is refreshed.
				DeviceData deviceData2 = (from w in deviceDataList
				where w._serialNumber == deviceData._serialNumber
				select w).FirstOrDefault<DeviceData>();
				if (deviceData2 == null)
				{
					// The number is taken from the count before insert, so it shows arrival order,
					// while the list itself is kept sorted by serial number.
					deviceData._no = deviceDataList2.Count<DeviceData>() + 1 + ".";
					int num2 = -1;
					for (int i = 0; i < deviceDataList2.Count; i++)
					{
						// Finds the first entry whose serial sorts at or after the new one, which
						// keeps the list in serial order; if none is found the device is appended
						// at the end.
						if (string.Compare(deviceDataList2[i]._serialNumber, deviceData._serialNumber) >= 0)
						{
							num2 = i;
							break;
						}
					}
					if (num2 < 0)
					{
						num2 = deviceDataList2.Count;
					}
					deviceDataList2.Insert(num2, deviceData);
				}
				else if (deviceData2 != null)
				{
					deviceData2._firmwareVersion = deviceData._firmwareVersion;
				}
			};
			// The lists are bound to the UI, so the change is made on the dispatcher thread rather
			// than on the UDP receive thread.
			base.Dispatcher.Invoke(DispatcherPriority.Normal, method);
		}

		private void SyncPowerSaveSecond(ConvertReceiveData convertReceiveData)
		{
			DeviceDataList deviceDataList = new DeviceDataList();
			foreach (DeviceData item in this._allDeviceDataList._searchOutput)
			{
				deviceDataList.Add(item);
			}
			foreach (DeviceData item2 in this._allDeviceDataList._output)
			{
				deviceDataList.Add(item2);
			}
			foreach (DeviceData item3 in this._allDeviceDataList._studentOutput)
			{
				deviceDataList.Add(item3);
			}
			foreach (DeviceData item4 in this._allDeviceDataList._otherClassroomsOutput)
			{
				deviceDataList.Add(item4);
			}
			// The reply is matched to an output device by its sender IP address; a reply from an
			// unknown sender is dropped.
			DeviceData deviceData = (from w in deviceDataList
			where w._ipAddress == convertReceiveData._sender
			select w).FirstOrDefault<DeviceData>();
			if (deviceData != null)
			{
				deviceData._powerSaveSecond = convertReceiveData._data;
			}
		}

		private void SetEdidData(ConvertReceiveData convertReceiveData)
		{
			PanelWindow.MyDelegate method = delegate ()
			{
				if (this._textBoxEdidData != null)
				{
					this._textBoxEdidData.Text = "";
					if (convertReceiveData._data == "FAIL")
					{
						this._textBoxEdidData.Text = Properties.Resources.Edid_Fail;
						return;
					}
					this._textBoxEdidData.Text = convertReceiveData._data;
				}
			};
			base.Dispatcher.Invoke(DispatcherPriority.Normal, method);
		}

		private void ButtonSetting_Click(object sender, RoutedEventArgs e)
		{
			Password password = new Password();
			password.ShowDialog();
			bool? dialogResult = password.DialogResult;
			// Shows the setting window unless the password dialog returned false explicitly.
			if (!((!dialogResult.GetValueOrDefault()) & (dialogResult != null)))
			{
				SettingWindow settingWindow = new SettingWindow(this);
				this._settingWindow = settingWindow;
				settingWindow.ShowDialog();
				dialogResult = settingWindow.DialogResult;
				if ((dialogResult.GetValueOrDefault()) & (dialogResult != null))
				{
					this._allDeviceDataList._input = settingWindow._inputDeviceDataList;
					this._allDeviceDataList._output = settingWindow._outputDeviceDataList;
					ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
					DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + applicationTypeControl.GetDevicesIniFileName());
					deviceIni.SaveAllDeviceDataList(this._allDeviceDataList);
					this.DrawDeviceList();
					this.RefreshDeviceControl();
					DeviceCommand deviceCommand = new DeviceCommand();
					deviceCommand.SendMuteMessage(this._isMute, this._udp);
				}
				this._settingWindow = null;
			}
		}

		private void ButtonIntegrate_Click(object sender, RoutedEventArgs e)
		{
			VbUtil vbUtil = new VbUtil();
			// A burst of clicks locks all header buttons for 5 s; otherwise only this button is
			// locked for 2 s. The click is handled in both cases.
			if (!this.CheckFastInputButton())
			{
				ButtonDelayController.SetButtonDisableDelay(sender, 2000.0);
			}
			if (this._isIntegrate)
			{
				this._isIntegrate = false;
			}
			else
			{
				this._isIntegrate = true;
			}
			// Tells the next SendDeviceSetting to also resync the other-classroom displays.
			this._isChangeIntegrate = true;
			this.SetIntegrateImage(this._isIntegrate);
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			iniFile.IniWriteValue("Setting", "IsIntegrate", vbUtil.BoolToString(this._isIntegrate));
			this.SetIntegrateModeDevice(this._isIntegrate);
			this.DrawDeviceList();
			this.RefreshDeviceControl();
		}

		private void ButtonReset_Click(object sender, RoutedEventArgs e)
		{
			this.ActiveLearningReset(sender);
		}

		private void ActiveLearningReset(object sender = null)
		{
			VbUtil vbUtil = new VbUtil();
			// Called without a sender from WindowClosing, which skips the button delay.
			if (sender != null && !this.CheckFastInputButton())
			{
				ButtonDelayController.SetButtonDisableDelay(sender, 2000.0);
			}
			FileInfo fileInfo = new FileInfo(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
			if (!fileInfo.Exists)
			{
				vbUtil.ShowMessageBoxOk(Properties.Resources.SaveDefaultSetting_NotExist, Properties.Resources.SaveDefaultSetting_Load);
				return;
			}
			DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
			this._allDeviceDataList = deviceIni.LoadAllDeviceDataList();
			this.DrawDeviceList();
			this.RefreshDeviceControl();
		}

		private void ButtonMute_Click(object sender, RoutedEventArgs e)
		{
			VbUtil vbUtil = new VbUtil();
			if (!this.CheckFastInputButton())
			{
				ButtonDelayController.SetButtonDisableDelay(sender, 2000.0);
			}
			if (!this._isMute)
			{
				this._isMute = true;
			}
			else
			{
				this._isMute = false;
			}
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			DeviceCommand deviceCommand = new DeviceCommand();
			deviceCommand.SendMuteMessage(this._isMute, this._udp);
			this.SetMuteImage(this._isMute);
			iniFile.IniWriteValue("Setting", "IsMute", vbUtil.BoolToString(this._isMute));
		}

		private void DrawDeviceList()
		{
			this.InputDeviceListBox.ItemsSource = this._allDeviceDataList._input;
			this.InputDeviceListBox.Items.Refresh();
			// The "All" entry and the group rows are rebuilt from scratch each time, so the result
			// depends only on the current lists and mode.
			this._allDeviceDataList._allOutput.Clear();
			DeviceDataList allOutput = this._allDeviceDataList._allOutput;
			foreach (DeviceData item in this._allDeviceDataList._output)
			{
				allOutput.Add(item);
			}
			if (!this._isIntegrate)
			{
				int num = 0;
				foreach (DeviceData device in this._allDeviceDataList._studentOutput)
				{
					// In standalone mode each distinct group name gets one row, copied from its
					// first member.
					if (!(from w in allOutput
					where w._groupName == device._groupName
					select w).Any<DeviceData>())
					{
						DeviceData deviceData = new DeviceData();
						deviceData.SetDeviceData(device);
						deviceData._operationType = OperationType.STUDENT_GROUP;
						deviceData._icon = device._icon;
						allOutput.Add(deviceData);
						num++;
					}
				}
				// When there is only one group, its row is renamed to the centre monitor.
				if (num == 1)
				{
					allOutput.Last<DeviceData>()._deviceName = Properties.Resources.Setting_CenterMonitor;
				}
			}
			else
			{
				List<DeviceData> list = this._allDeviceDataList._studentOutput.ToList<DeviceData>();
				List<DeviceData> source = this._allDeviceDataList._otherClassroomsOutput.ToList<DeviceData>();
				foreach (DeviceData item2 in source)
				{
					list.Add(item2);
				}
				// In integrate mode a single group row covers all student and other-classroom
				// displays; there is no row when both lists are empty.
				if (list.Count<DeviceData>() > 0)
				{
					DeviceData deviceData2 = list[0];
					DeviceData deviceData3 = new DeviceData();
					deviceData3.SetDeviceData(deviceData2);
					deviceData3._operationType = OperationType.STUDENT_GROUP;
					deviceData3._deviceName = Properties.Resources.Setting_CenterMonitor;
					allOutput.Add(deviceData3);
				}
			}
			DeviceData deviceData4 = new DeviceData();
			deviceData4._deviceName = "All";
			string str = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			deviceData4._icon = new Uri(str + "\\Images\\all_icon\\all.png", UriKind.RelativeOrAbsolute);
			deviceData4._operationType = OperationType.ALL;
			// "All" always sits at index 0; OutputDeviceListBoxItem_MouseClick relies on this when
			// it selects index 0.
			allOutput.Insert(0, deviceData4);
			this.OutputDeviceListBox.ItemsSource = allOutput;
			this.OutputDeviceListBox.Items.Refresh();
		}

		/// <summary>
		/// "All" shows a source only when every other row has the same non-empty source; otherwise
		/// it is cleared. For example A,A,A gives A, and A,"",A gives "".
		/// </summary>
		private void SetAllSourceIp()
		{
			bool flag = true;
			string text = null;
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._operationType != OperationType.ALL)
				{
					if (text == null)
					{
						text = deviceData._sourceIp;
					}
					else if (deviceData._sourceIp == "")
					{
						flag = false;
					}
					else if (deviceData._sourceIp != text)
					{
						flag = false;
					}
				}
			}
			if (!flag)
			{
				text = "";
			}
			foreach (object obj2 in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData2 = obj2 as DeviceData;
				if (deviceData2._operationType == OperationType.ALL)
				{
					deviceData2._sourceIp = text;
				}
			}
		}

		private void SetIntegrateModeDevice(bool isIntegrate)
		{
			if (!isIntegrate)
			{
				foreach (DeviceData deviceData in this._allDeviceDataList._otherClassroomsOutput)
				{
					deviceData._sourceIp = "";
				}
				return;
			}
			// When integrate mode starts, the first student display that has a source hands that
			// source to every group row and every member.
			DeviceData deviceData2 = (from w in this._allDeviceDataList._studentOutput
			where w._sourceIp != ""
			select w).FirstOrDefault<DeviceData>();
			if (deviceData2 == null)
			{
				return;
			}
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData3 = obj as DeviceData;
				if (deviceData3._operationType == OperationType.STUDENT_GROUP)
				{
					deviceData3._sourceIp = deviceData2._sourceIp;
				}
			}
			foreach (DeviceData deviceData4 in this._allDeviceDataList._studentOutput)
			{
				deviceData4._sourceIp = deviceData2._sourceIp;
			}
			foreach (DeviceData deviceData5 in this._allDeviceDataList._otherClassroomsOutput)
			{
				deviceData5._sourceIp = deviceData2._sourceIp;
			}
		}

		/// <summary>
		/// Clicking the source an output already has removes the route, unless the click comes from
		/// an "All" command, which always sets the route.
		/// </summary>
		private void SetDeviceSourceIp(DeviceData sourceDevice, DeviceData destinationDevice, bool isAll = false)
		{
			if (destinationDevice._operationType != OperationType.ALL)
			{
				if (destinationDevice._operationType == OperationType.STUDENT_GROUP)
				{
					if (this._isIntegrate)
					{
						if (destinationDevice._sourceIp == sourceDevice._ipAddress && !isAll)
						{
							destinationDevice._sourceIp = "";
						}
						else
						{
							destinationDevice._sourceIp = sourceDevice._ipAddress;
						}
						// In integrate mode a group change is copied to every student and
						// other-classroom display.
						foreach (DeviceData deviceData in this._allDeviceDataList._studentOutput.ToList<DeviceData>())
						{
							deviceData._sourceIp = destinationDevice._sourceIp;
						}
						foreach (DeviceData deviceData2 in this._allDeviceDataList._otherClassroomsOutput.ToList<DeviceData>())
						{
							deviceData2._sourceIp = destinationDevice._sourceIp;
						}
						return;
					}
					if (destinationDevice._sourceIp == sourceDevice._ipAddress && !isAll)
					{
						destinationDevice._sourceIp = "";
					}
					else
					{
						destinationDevice._sourceIp = sourceDevice._ipAddress;
					}
					// In standalone mode the change is copied only to the members of the same
					// group.
					foreach (DeviceData deviceData3 in (from w in this._allDeviceDataList._studentOutput
					where w._groupName == destinationDevice._groupName
					select w).ToList<DeviceData>())
					{
						deviceData3._sourceIp = destinationDevice._sourceIp;
					}
					return;
				}
				if (destinationDevice._operationType == OperationType.DEVICE)
				{
					if (destinationDevice._sourceIp == sourceDevice._ipAddress && !isAll)
					{
						destinationDevice._sourceIp = "";
						return;
					}
					destinationDevice._sourceIp = sourceDevice._ipAddress;
				}
			}
		}

		private void InputDeviceListBoxItem_MouseClick(object sender, RoutedEventArgs e)
		{
			if (this.OutputDeviceListBox.SelectedItems.Count > 0)
			{
				DeviceData sourceDevice = (sender as ListBoxItem).Content as DeviceData;
				foreach (object obj in this.OutputDeviceListBox.SelectedItems)
				{
					DeviceData deviceData = obj as DeviceData;
					// Choosing "All" routes the source to every output row, whatever else is
					// selected.
					if (deviceData._operationType == OperationType.ALL)
					{
						DeviceDataList deviceDataList = this.OutputDeviceListBox.ItemsSource as DeviceDataList;
						foreach (DeviceData destinationDevice in deviceDataList)
						{
							this.SetDeviceSourceIp(sourceDevice, destinationDevice, true);
						}
					}
					else
					{
						this.SetDeviceSourceIp(sourceDevice, deviceData, false);
					}
				}
				this.InitSelectedListBox();
				this.RefreshDeviceControl();
			}
		}

		private void InputDeviceListBoxItem_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		private void OutputDeviceListBoxItem_MouseClick(object sender, RoutedEventArgs e)
		{
			DeviceData deviceData = (sender as ListBoxItem).Content as DeviceData;
			if (this.InputDeviceListBox.SelectedItems.Count > 0)
			{
				DeviceData sourceDevice = this.InputDeviceListBox.SelectedItem as DeviceData;
				if (deviceData._operationType == OperationType.ALL)
				{
					DeviceDataList deviceDataList = this.OutputDeviceListBox.ItemsSource as DeviceDataList;
					foreach (DeviceData destinationDevice in deviceDataList)
					{
						this.SetDeviceSourceIp(sourceDevice, destinationDevice, true);
					}
				}
				else
				{
					this.SetDeviceSourceIp(sourceDevice, deviceData, false);
				}
				this.InitSelectedListBox();
				this.RefreshDeviceControl();
				return;
			}
			// Selecting "All" with no input chosen replaces any other selection with "All" alone.
			if (deviceData._operationType == OperationType.ALL)
			{
				this.OutputDeviceListBox.UnselectAll();
				this.OutputDeviceListBox.SelectedIndex = 0;
				return;
			}
			// Copied first, because removing items from SelectedItems while looping over it would
			// change the collection during the loop.
			foreach (object obj in new ArrayList(this.OutputDeviceListBox.SelectedItems))
			{
				DeviceData deviceData2 = obj as DeviceData;
				if (deviceData2._operationType == OperationType.ALL)
				{
					this.OutputDeviceListBox.SelectedItems.Remove(obj);
				}
			}
		}

		private void InitSelectedListBox()
		{
			this.InputDeviceListBox.UnselectAll();
			this.OutputDeviceListBox.UnselectAll();
		}

		/// <summary>
		/// The order matters: the "All" source is worked out before the colours and arrows use it,
		/// and sending comes before saving so the sent state is stored.
		/// </summary>
		private void RefreshDeviceControl()
		{
			this.SetSchoolName();
			this.SetAllSourceIp();
			this.RedrawDeivceIconSizeAndBorder();
			this.RedrawArrow();
			this.SendDeviceSetting();
			this.SaveAllDeviceDataList();
		}

		private void SaveAllDeviceDataList()
		{
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + applicationTypeControl.GetDevicesIniFileName());
			deviceIni.SaveAllDeviceDataList(this._allDeviceDataList);
		}

		private void RedrawDeivceIconSizeAndBorder()
		{
			bool flag = false;
			// Wide tiles are used only when both lists have fewer than 5 items.
			if (this.InputDeviceListBox.Items.Count < 5 && this.OutputDeviceListBox.Items.Count < 5)
			{
				flag = true;
			}
			int num = 12;
			VbUtil vbUtil = new VbUtil();
			if (vbUtil.GetWindowVersion() == 7)
			{
				num = 10;
			}
			foreach (object obj in this.InputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				deviceData._borderColor = "White";
				deviceData._backgroundColor = "White";
				if (flag)
				{
					deviceData._widthSize = 179;
				}
				else
				{
					deviceData._widthSize = 65;
				}
				deviceData._panelFontSize = num;
			}
			foreach (object obj2 in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData2 = obj2 as DeviceData;
				deviceData2._borderColor = "White";
				deviceData2._backgroundColor = "White";
				if (deviceData2._operationType == OperationType.ALL)
				{
					deviceData2._borderColor = "#273238";
					deviceData2._backgroundColor = "#273238";
				}
				if (flag)
				{
					deviceData2._widthSize = 179;
				}
				else
				{
					deviceData2._widthSize = 65;
				}
				deviceData2._panelFontSize = num;
				if (deviceData2._sourceIp != null && !(deviceData2._sourceIp == ""))
				{
					DeviceDataList source = this.InputDeviceListBox.ItemsSource as DeviceDataList;
					DeviceData deviceData3 = (from w in source
					where w._ipAddress == deviceData2._sourceIp
					select w).FirstOrDefault<DeviceData>();
					if (deviceData3 != null)
					{
						// An input and the outputs it feeds share the colour picked by the input's
						// list index.
						int num2 = this.InputDeviceListBox.Items.IndexOf(deviceData3);
						DeviceData deviceData4 = this.InputDeviceListBox.Items[num2] as DeviceData;
						deviceData4._borderColor = ColorSelector.GetIndexColor(num2).ToString();
						deviceData2._borderColor = deviceData4._borderColor;
					}
				}
			}
			this.InputDeviceListBox.Items.Refresh();
			this.OutputDeviceListBox.Items.Refresh();
			base.UpdateLayout();
		}

		private void RedrawArrow()
		{
			this._arrowManager.ClearArrowLine();
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._sourceIp != null && !(deviceData._sourceIp == ""))
				{
					DeviceDataList source = this.InputDeviceListBox.ItemsSource as DeviceDataList;
					DeviceData deviceData2 = (from w in source
					where w._ipAddress == deviceData._sourceIp
					select w).FirstOrDefault<DeviceData>();
					if (deviceData2 != null)
					{
						int num = this.InputDeviceListBox.Items.IndexOf(deviceData2);
						// Containers are only available for items that have been laid out, which
						// is why the layout is updated before arrows are drawn.
						FrameworkElement frameworkElement = this.InputDeviceListBox.ItemContainerGenerator.ContainerFromItem(deviceData2) as FrameworkElement;
						FrameworkElement frameworkElement2 = this.OutputDeviceListBox.ItemContainerGenerator.ContainerFromItem(deviceData) as FrameworkElement;
						Point point = frameworkElement.TransformToAncestor(this).Transform(new Point(0.0, 0.0));
						double num2 = (double)frameworkElement.GetValue(FrameworkElement.ActualWidthProperty);
						double num3 = (double)frameworkElement.GetValue(FrameworkElement.ActualHeightProperty);
						point.X += num2 / 2.0;
						// The arrow runs from the bottom centre of the input (2 px above its edge)
						// to the top centre of the output.
						point.Y += num3 - 2.0;
						Point point2 = frameworkElement2.TransformToAncestor(this).Transform(new Point(0.0, 0.0));
						double num4 = (double)frameworkElement2.GetValue(FrameworkElement.ActualWidthProperty);
						point2.X += num4 / 2.0;
						ArrowLine arrowLine = new ArrowLine();
						arrowLine._startPoint = point;
						arrowLine._endPoint = point2;
						this._arrowManager.AddArrowLine(arrowLine, num);
					}
				}
			}
			this._arrowManager.Redraw();
		}

		/// <summary>
		/// Sends switching commands for every output row except the "All" entry, expanding group
		/// rows into their member displays.
		/// </summary>
		private void SendDeviceSetting()
		{
			PacketMaker packetMaker = new PacketMaker();
			bool flag = false;
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				bool flag2 = true;
				DeviceData deviceData = obj as DeviceData;
				DeviceDataList deviceDataList = new DeviceDataList();
				if (deviceData._operationType != OperationType.ALL)
				{
					if (deviceData._sourceIp == null || deviceData._sourceIp == "")
					{
						flag2 = false;
					}
					DeviceDataList source = this.InputDeviceListBox.ItemsSource as DeviceDataList;
					DeviceData deviceData2 = (from w in source
					where w._ipAddress == deviceData._sourceIp
					select w).FirstOrDefault<DeviceData>();
					if (deviceData2 == null)
					{
						flag2 = false;
					}
					if (deviceData._operationType == OperationType.DEVICE)
					{
						deviceDataList.Add(deviceData);
					}
					else if (deviceData._operationType == OperationType.STUDENT_GROUP)
					{
						if (this._isIntegrate)
						{
							// In integrate mode all student and other-classroom displays form one
							// group, so only the first STUDENT_GROUP entry sends packets and later
							// entries are skipped.
							if (flag)
							{
								continue;
							}
							flag = true;
							foreach (DeviceData item in this._allDeviceDataList._studentOutput.ToList<DeviceData>())
							{
								deviceDataList.Add(item);
							}
							foreach (DeviceData item2 in this._allDeviceDataList._otherClassroomsOutput.ToList<DeviceData>())
							{
								deviceDataList.Add(item2);
							}
						}
						else
						{
							foreach (DeviceData item3 in (from w in this._allDeviceDataList._studentOutput
							where w._groupName == deviceData._groupName
							select w).ToList<DeviceData>())
							{
								deviceDataList.Add(item3);
							}
							// Right after a mode change, other-classroom displays are added to
							// every group so they are sent a command and their current route is
							// brought back into step.
							if (this._isChangeIntegrate)
							{
								foreach (DeviceData item4 in this._allDeviceDataList._otherClassroomsOutput.ToList<DeviceData>())
								{
									deviceDataList.Add(item4);
								}
							}
							if (!flag)
							{
								flag = true;
							}
						}
					}
					foreach (DeviceData deviceData3 in deviceDataList)
					{
						// A packet goes out only when the wanted source differs from the last one
						// sent, so calling this repeatedly sends nothing for routes that have not
						// changed.
						if (deviceData3._currentSourceIp != deviceData3._sourceIp)
						{
							// Enabling needs both a set source and a source that is still in the
							// input list; otherwise the display is disabled and its sent state
							// cleared to empty.
							if (flag2 && deviceData3._sourceIp != "")
							{
								this._udp.SendPacket(packetMaker.Make(deviceData3._ipAddress, "VW_BASIC_ENABLE", "0/0/0/0/0/0/" + deviceData3._sourceIp));
								deviceData3._currentSourceIp = deviceData3._sourceIp;
							}
							else
							{
								this._udp.SendPacket(packetMaker.Make(deviceData3._ipAddress, "VW_BASIC_DISABLE", ""));
								deviceData3._currentSourceIp = "";
							}
						}
					}
				}
			}
			// Cleared after one send so that other-classroom displays are only resynced once per
			// mode change.
			this._isChangeIntegrate = false;
		}

		private void ButtonAllCancel_Click(object sender, RoutedEventArgs e)
		{
			if (!this.CheckFastInputButton())
			{
				ButtonDelayController.SetButtonDisableDelay(sender, 2000.0);
			}
			this.SetAllCancel();
			this.RefreshDeviceControl();
		}

		private void SetAllCancel()
		{
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._operationType == OperationType.STUDENT_GROUP)
				{
					foreach (DeviceData deviceData2 in this._allDeviceDataList._studentOutput)
					{
						deviceData2._sourceIp = "";
					}
					// Other-classroom displays are cleared only on a normal panel in integrate
					// mode.
					if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE && this._isIntegrate)
					{
						foreach (DeviceData deviceData3 in this._allDeviceDataList._otherClassroomsOutput)
						{
							deviceData3._sourceIp = "";
						}
					}
					deviceData._sourceIp = "";
				}
				else
				{
					deviceData._sourceIp = "";
				}
			}
		}

		private bool CheckFastInputButton()
		{
			if (this._fastInputDefence.CheckFastInput())
			{
				double milliseconds = 5000.0;
				ButtonDelayController.SetButtonDisableDelay(this.ButtonAllCancel, milliseconds);
				ButtonDelayController.SetButtonDisableDelay(this.ButtonIntegrate, milliseconds);
				ButtonDelayController.SetButtonDisableDelay(this.ButtonReset, milliseconds);
				ButtonDelayController.SetButtonDisableDelay(this.ButtonMute, milliseconds);
				return true;
			}
			return false;
		}

		private delegate void MyDelegate();
	}
}
