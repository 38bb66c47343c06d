/*
 * Routes input devices (sources) to output displays and keeps the devices, the screen and an INI
 * file in step. The constructor loads the device lists, opens the UDP socket, broadcasts a
 * network-info request and starts an endless ping loop on its own thread. UDP replies arrive
 * through CallbackNext and Operation, which dispatch on the command name and marshal list changes
 * to the UI thread with Dispatcher.Invoke. A click pair (input then output, or outputs then input)
 * sets an output entry's _sourceIp. RefreshDeviceControl then recolours the entries, redraws the
 * arrows, sends enable or disable packets only to displays whose routing changed, and saves the
 * lists. The integrate and mute flags live in the detail-setting INI and are restored in
 * WindowLoaded.
 */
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
		/// <summary>
		/// Draws the source-to-output arrows on Canvas; it is created in the constructor and
		/// created again in WindowLoaded.
		/// </summary>
		private ArrowManager _arrowManager;

		private ApplicationTypeControl.ApplicationType _applicationType;

		/// <summary>
		/// Set by other code; SetEdidData writes EDID replies into it only while it is non-null.
		/// </summary>
		public TextBox _textBoxEdidData;

		/// <summary>
		/// Holds the search, input, output, student, other-classroom and combined output lists. The
		/// ping thread and the UDP callbacks read it, and ActiveLearningReset replaces the whole
		/// object.
		/// </summary>
		public AllDeviceDataList _allDeviceDataList;

		private FastInputDefence _fastInputDefence;

		public UdpPacket _udp { get; set; }

		public bool _isMute { get; set; }

		/// <summary>
		/// When true, all student and other-classroom displays share one source and appear as a
		/// single group entry in the output list.
		/// </summary>
		public bool _isIntegrate { get; set; }

		/// <summary>
		/// Set when integrate mode is toggled and cleared at the end of the next SendDeviceSetting,
		/// so only that one pass adds other-classroom displays to per-group sends.
		/// </summary>
		public bool _isChangeIntegrate { get; set; }

		/// <summary>
		/// Non-null only while the settings dialog is open; the ping loop uses it to refresh that
		/// dialog.
		/// </summary>
		public SettingWindow _settingWindow { get; set; }

		/// <summary>
		/// True from construction until WindowLoaded finishes; while it is true, WindowClosing
		/// skips the reset and save and only exits.
		/// </summary>
		public bool _isDuplicateRunApplication { get; set; }

		public PanelWindow()
		{
			this.InitializeComponent();
			VbUtil vbUtil = new VbUtil();
			// The INI folder must exist before any device or setting file below is read.
			vbUtil.CreateFolder(DefaultInformation._iniPath);
			this._arrowManager = new ArrowManager(this.Canvas);
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + applicationTypeControl.GetDevicesIniFileName());
			this._allDeviceDataList = deviceIni.LoadAllDeviceDataList();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			string selectedIpAddress = iniFile.IniReadValue("Setting", "SelectedIpAddress");
			this._udp = new UdpPacket();
			// A null read is turned into an empty string, so InitUdpSocket always receives a
			// string.
			if (selectedIpAddress == null)
			{
				selectedIpAddress = "";
			}
			this._udp.InitUdpSocket(selectedIpAddress);
			// The callback is set and receiving is started before the request goes out, so replies
			// to it already find Operation in place.
			this._udp.SetCallBackNext(new CallbackNext(this.CallbackNext));
			this._udp.PacketReceive();
			// Every RESPONSE_GET_NETWORK_INFO reply to this broadcast goes to SyncDeviceDataList,
			// which adds unknown devices to a search list.
			this._udp.SendPacket("[PC][ALL]REQUEST_GET_NETWORK_INFO=");
			// The ping loop never returns; the process ends through Environment.Exit in
			// WindowClosing.
			Thread thread = new Thread(new ThreadStart(this.RunPingCheck));
			thread.Start();
			this._isDuplicateRunApplication = true;
			this._fastInputDefence = new FastInputDefence();
		}

		/// <summary>
		/// Runs forever on its own thread. Every five seconds it pings each device in the six
		/// lists, sets _isDisconnected and _state, and refreshes the open settings window after any
		/// list in which a device changed reachability.
		/// </summary>
		private void RunPingCheck()
		{
			VbUtil vbUtil = new VbUtil();
			// Resource strings read on this thread (Setting_On, Setting_Off) follow the thread's
			// UI culture, so it is set here rather than inherited from the UI thread.
			vbUtil.SetJapaneseUICulture();
			for (; ; )
			{
				Thread.Sleep(5000);
				// i picks the list: 0 search inputs, 1 search outputs, 2 inputs, 3 outputs, 4
				// student displays, 5 other-classroom displays.
				for (int i = 0; i < 6; i++)
				{
					// This first value only satisfies definite assignment; every i from 0 to 5
					// assigns the list again below.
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
					// The flag is reset for each list, so a refresh can follow each of the six
					// lists in one cycle.
					bool isStateChanged = false;
					// The UI thread changes these lists, so a copy taken there is walked.
					foreach (DeviceData deviceData in base.Dispatcher.Invoke(() => deviceDataList.ToList()))
					{
						try
						{
							using Ping ping = new Ping();
							// Send blocks until a reply arrives or the default timeout passes, so
							// unreachable devices lengthen each cycle beyond five seconds.
							PingReply pingReply = ping.Send(deviceData._ipAddress);
							if (pingReply.Status == IPStatus.Success)
							{
								// Only a transition counts as a change. A disconnected device that
								// now answers sets the flag; one that was already connected only
								// has _state rewritten.
								if (deviceData._isDisconnected)
								{
									isStateChanged = true;
								}
								deviceData._isDisconnected = false;
								deviceData._state = Properties.Resources.Setting_On;
							}
							else
							{
								if (!deviceData._isDisconnected)
								{
									isStateChanged = true;
								}
								deviceData._isDisconnected = true;
								deviceData._state = Properties.Resources.Setting_Off;
							}
						}
						catch (PingException)
						{
						}
					}
					// A cycle with no reachability changes causes no refresh, and there is none
					// while the settings dialog is closed.
					if (isStateChanged && this._settingWindow != null)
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
			// The type must be known before SetUiByApplicationType hides or shows the header
			// buttons.
			this._applicationType = applicationTypeControl.GetApplicationType();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			this.SetUiByApplicationType(this._applicationType);
			string isIntegrateText = iniFile.IniReadValue("Setting", "IsIntegrate").ToLower();
			// The restored flag decides whether DrawDeviceList builds one entry per student group
			// or one combined entry.
			this._isIntegrate = vbUtil.StringToBool(isIntegrateText);
			this.SetIntegrateImage(this._isIntegrate);
			// DrawDeviceList has to run first, because RefreshDeviceControl walks the
			// OutputDeviceListBox items it builds.
			this.DrawDeviceList();
			this.RefreshDeviceControl();
			// From here on, closing the window runs the full reset-or-clear path in WindowClosing.
			this._isDuplicateRunApplication = false;
			vbUtil.CreateFolder(DefaultInformation._iniPath);
			this._arrowManager = new ArrowManager(this.Canvas);
			string isMuteText = iniFile.IniReadValue("Setting", "IsMute").ToLower();
			this._isMute = vbUtil.StringToBool(isMuteText);
			DeviceCommand deviceCommand = new DeviceCommand();
			// The mute state saved in the INI file is pushed to the devices on every start, not
			// just shown on the button.
			deviceCommand.SendMuteMessage(this._isMute, this._udp);
			this.SetMuteImage(this._isMute);
		}

		private void WindowClosing(object sender, CancelEventArgs e)
		{
			if (!this._isDuplicateRunApplication)
			{
				ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
				FileInfo fileInfo = new FileInfo(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
				// With saved active-learning defaults, closing restores them, and that reload
				// redraws, sends and saves. Otherwise every route is cleared, disable packets go
				// to changed displays, and the cleared lists are saved.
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
			// Ends the process, including the ping thread, whatever e.Cancel holds.
			Environment.Exit(0);
		}

		public void SetUiByApplicationType(ApplicationTypeControl.ApplicationType type)
		{
			// Other application types keep the button visibility set in XAML.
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
			// The "on" image stands for unmuted; a muted panel shows the "off" image.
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
			// The sentinel default reveals a missing key. Here a missing SchoolName is replaced
			// with the resource default and written back, so later reads find a real value. This
			// runs on every RefreshDeviceControl.
			string missingSchoolName = "DefaultSchoolName";
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			string schoolName = iniFile.IniReadValue("Setting", "SchoolName", missingSchoolName);
			if (schoolName == missingSchoolName)
			{
				schoolName = Properties.Resources.DefaultSchoolName;
				iniFile.IniWriteValue("Setting", "SchoolName", schoolName);
			}
			this.TextBlockSchoolName.Text = schoolName;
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

		/// <summary>
		/// Runs on whatever thread UdpPacket uses for its callback. Handlers that touch UI-bound
		/// data go through Dispatcher.Invoke, and commands not listed fall through and are only
		/// logged.
		/// </summary>
		private void Operation(ConvertReceiveData convertReceiveData)
		{
			ResultMessage resultMessage = new ResultMessage();
			string command = convertReceiveData._command;
			switch (command)
			{
			case "RESPONSE_GET_NETWORK_INFO":
				this.SyncDeviceDataList(convertReceiveData);
				break;
			// This reply is recognised but does nothing beyond the console log below.
			case "RESPONSE_IPDC_PAIRING_NETWORK_INFO":
				break;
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
			// Network-info replies are left out of the log because one arrives from each device
			// answering the broadcast; every other command, known or not, is printed.
			if (convertReceiveData._command != "RESPONSE_GET_NETWORK_INFO")
			{
				Console.WriteLine(convertReceiveData._original);
			}
		}

		/// <summary>
		/// Builds a DeviceData from the payload and decides its side: type "Host" goes with the
		/// inputs, any other type with the outputs. A serial number already on that side only
		/// updates the firmware version; a new one is inserted into that side's search list.
		/// </summary>
		private void SyncDeviceDataList(ConvertReceiveData convertReceiveData)
		{
			DeviceData deviceData = new DeviceData(convertReceiveData._data);
			DeviceDataList deviceDataList = new DeviceDataList();
			DeviceDataList searchDeviceDataList;
			if (deviceData._deviceType != "Host")
			{
				// These loops build a combined snapshot of every list on this side, so a device
				// already in a search or a configured list is treated as known.
				foreach (DeviceData device in this._allDeviceDataList._searchOutput)
				{
					deviceDataList.Add(device);
				}
				foreach (DeviceData device in this._allDeviceDataList._output)
				{
					deviceDataList.Add(device);
				}
				foreach (DeviceData device in this._allDeviceDataList._studentOutput)
				{
					deviceDataList.Add(device);
				}
				foreach (DeviceData device in this._allDeviceDataList._otherClassroomsOutput)
				{
					deviceDataList.Add(device);
				}
				searchDeviceDataList = this._allDeviceDataList._searchOutput;
			}
			else
			{
				foreach (DeviceData device in this._allDeviceDataList._searchInput)
				{
					deviceDataList.Add(device);
				}
				foreach (DeviceData device in this._allDeviceDataList._input)
				{
					deviceDataList.Add(device);
				}
				searchDeviceDataList = this._allDeviceDataList._searchInput;
			}
			MyDelegate method = delegate ()
			{
				// Devices are matched by serial number, not by IP address.
				DeviceData knownDevice = (from w in deviceDataList
				where w._serialNumber == deviceData._serialNumber
				select w).FirstOrDefault();
				if (knownDevice == null)
				{
					// The number is the search list's count before insertion plus one, not the
					// insert position. With three entries, the new device gets "4." wherever it
					// lands.
					deviceData._no = searchDeviceDataList.Count() + 1 + ".";
					int insertIndex = -1;
					// The search list stays sorted by serial number with string.Compare. Serials
					// "A1", "B2", "D4" plus new "C3" gives index 2, so C3 goes before D4; a serial
					// greater than all leaves insertIndex at -1, and it is appended.
					for (int i = 0; i < searchDeviceDataList.Count; i++)
					{
						if (string.Compare(searchDeviceDataList[i]._serialNumber, deviceData._serialNumber) >= 0)
						{
							insertIndex = i;
							break;
						}
					}
					if (insertIndex < 0)
					{
						insertIndex = searchDeviceDataList.Count;
					}
					searchDeviceDataList.Insert(insertIndex, deviceData);
				}
				else
				{
					knownDevice._firmwareVersion = deviceData._firmwareVersion;
				}
			};
			// Invoke is synchronous, so the UDP callback thread waits until the UI thread has
			// updated the list.
			base.Dispatcher.Invoke(DispatcherPriority.Normal, method);
		}

		/// <summary>
		/// Finds the output-side device whose IP matches the packet's sender and stores the raw
		/// payload as its power-save delay; a reply from an unknown sender is ignored.
		/// </summary>
		private void SyncPowerSaveSecond(ConvertReceiveData convertReceiveData)
		{
			DeviceDataList deviceDataList = new DeviceDataList();
			foreach (DeviceData device in this._allDeviceDataList._searchOutput)
			{
				deviceDataList.Add(device);
			}
			foreach (DeviceData device in this._allDeviceDataList._output)
			{
				deviceDataList.Add(device);
			}
			foreach (DeviceData device in this._allDeviceDataList._studentOutput)
			{
				deviceDataList.Add(device);
			}
			foreach (DeviceData device in this._allDeviceDataList._otherClassroomsOutput)
			{
				deviceDataList.Add(device);
			}
			DeviceData deviceData = (from w in deviceDataList
			where w._ipAddress == convertReceiveData._sender
			select w).FirstOrDefault();
			if (deviceData != null)
			{
				deviceData._powerSaveSecond = convertReceiveData._data;
			}
		}

		private void SetEdidData(ConvertReceiveData convertReceiveData)
		{
			// The box is cleared first, so a "FAIL" reply replaces any old EDID text with the
			// Edid_Fail message. With no EDID box open the reply is dropped.
			MyDelegate method = delegate ()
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
			// Any password result other than false, including null, opens the settings window.
			if (dialogResult != false)
			{
				SettingWindow settingWindow = new SettingWindow(this);
				this._settingWindow = settingWindow;
				settingWindow.ShowDialog();
				dialogResult = settingWindow.DialogResult;
				// Only a true result copies the edited input and output lists back, saves them,
				// redraws, resends routing and repeats the mute message. _settingWindow is cleared
				// either way.
				if (dialogResult == true)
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
			// CheckFastInputButton disables four header buttons for five seconds after rapid
			// input; otherwise only the clicked button is disabled for two seconds.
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
			// This makes the next SendDeviceSetting also send to other-classroom displays when it
			// sends per group.
			this._isChangeIntegrate = true;
			this.SetIntegrateImage(this._isIntegrate);
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			IniFile iniFile = new IniFile(DefaultInformation._iniPath + applicationTypeControl.GetDetailSettingIniFileName());
			iniFile.IniWriteValue("Setting", "IsIntegrate", vbUtil.BoolToString(this._isIntegrate));
			// Runs against the output entries built for the previous mode, before DrawDeviceList
			// rebuilds them for the new one.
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
			// WindowClosing passes null, which skips the button delay.
			if (sender != null && !this.CheckFastInputButton())
			{
				ButtonDelayController.SetButtonDisableDelay(sender, 2000.0);
			}
			FileInfo fileInfo = new FileInfo(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
			// Without the saved defaults file the lists stay as they are and only a message is
			// shown.
			if (!fileInfo.Exists)
			{
				vbUtil.ShowMessageBoxOk(Properties.Resources.SaveDefaultSetting_NotExist, Properties.Resources.SaveDefaultSetting_Load);
				return;
			}
			DeviceIni deviceIni = new DeviceIni(DefaultInformation._iniPath + "ActiveLearningDevices.ini");
			// The whole list object is replaced, so anything still holding the old lists no longer
			// sees the panel's data.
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
			// The new state is sent and shown before it is written to the INI file.
			deviceCommand.SendMuteMessage(this._isMute, this._udp);
			this.SetMuteImage(this._isMute);
			iniFile.IniWriteValue("Setting", "IsMute", vbUtil.BoolToString(this._isMute));
		}

		/// <summary>
		/// Rebuilds _allOutput in place: an "All" entry first, then the output devices, then
		/// student-group entries. Stand-alone mode adds one entry per distinct group name;
		/// integrate mode adds one entry for all student and other-classroom displays.
		/// </summary>
		private void DrawDeviceList()
		{
			this.InputDeviceListBox.ItemsSource = this._allDeviceDataList._input;
			// Refresh is needed because the same list instance may be assigned again after its
			// contents changed.
			this.InputDeviceListBox.Items.Refresh();
			this._allDeviceDataList._allOutput.Clear();
			DeviceDataList allOutput = this._allDeviceDataList._allOutput;
			foreach (DeviceData outputDevice in this._allDeviceDataList._output)
			{
				allOutput.Add(outputDevice);
			}
			if (!this._isIntegrate)
			{
				int groupCount = 0;
				foreach (DeviceData device in this._allDeviceDataList._studentOutput)
				{
					// The check runs against all of allOutput, so any entry already holding that
					// _groupName, including an output device, blocks a new group entry. Student
					// groups A, A, B give entries A and B.
					if (!(from w in allOutput
					where w._groupName == device._groupName
					select w).Any())
					{
						DeviceData deviceData = new DeviceData();
						deviceData.SetDeviceData(device);
						deviceData._operationType = OperationType.STUDENT_GROUP;
						deviceData._icon = device._icon;
						allOutput.Add(deviceData);
						groupCount++;
					}
				}
				if (groupCount == 1)
				{
					// With exactly one group, its entry is the last one added and is renamed as
					// the center monitor. Two or more groups keep their copied names.
					allOutput.Last()._deviceName = Properties.Resources.Setting_CenterMonitor;
				}
			}
			else
			{
				List<DeviceData> groupDevices = this._allDeviceDataList._studentOutput.ToList();
				List<DeviceData> otherClassroomsDevices = this._allDeviceDataList._otherClassroomsOutput.ToList();
				foreach (DeviceData otherClassroomsDevice in otherClassroomsDevices)
				{
					groupDevices.Add(otherClassroomsDevice);
				}
				// The combined entry copies the first student display, or the first
				// other-classroom display when there are no students; with neither, no group entry
				// appears.
				if (groupDevices.Count() > 0)
				{
					DeviceData firstDevice = groupDevices[0];
					DeviceData groupData = new DeviceData();
					groupData.SetDeviceData(firstDevice);
					groupData._operationType = OperationType.STUDENT_GROUP;
					groupData._deviceName = Properties.Resources.Setting_CenterMonitor;
					allOutput.Add(groupData);
				}
			}
			DeviceData allData = new DeviceData();
			allData._deviceName = "All";
			// The icon path is built from the executable's folder, so it does not depend on the
			// working directory.
			string folderPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			allData._icon = new Uri(folderPath + "\\Images\\all_icon\\all.png", UriKind.RelativeOrAbsolute);
			allData._operationType = OperationType.ALL;
			// "All" is kept at index 0; OutputDeviceListBoxItem_MouseClick selects it by index.
			allOutput.Insert(0, allData);
			this.OutputDeviceListBox.ItemsSource = allOutput;
			this.OutputDeviceListBox.Items.Refresh();
		}

		/// <summary>
		/// The "All" entry shows a source only when every other entry has that same non-empty
		/// source. Sources X, X give All X; X with an empty source, or X with Y, gives All an empty
		/// source.
		/// </summary>
		private void SetAllSourceIp()
		{
			bool isSameSource = true;
			string allSourceIp = null;
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._operationType != OperationType.ALL)
				{
					if (allSourceIp == null)
					{
						allSourceIp = deviceData._sourceIp;
					}
					else if (deviceData._sourceIp == "")
					{
						isSameSource = false;
					}
					else if (deviceData._sourceIp != allSourceIp)
					{
						isSameSource = false;
					}
				}
			}
			if (!isSameSource)
			{
				allSourceIp = "";
			}
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._operationType == OperationType.ALL)
				{
					deviceData._sourceIp = allSourceIp;
				}
			}
		}

		/// <summary>
		/// Leaving integrate mode clears the other-classroom sources. Entering it spreads the first
		/// non-empty student source to the group entries, the students and the other classrooms;
		/// with no routed student, nothing changes.
		/// </summary>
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
			DeviceData sourceDevice = (from w in this._allDeviceDataList._studentOutput
			where w._sourceIp != ""
			select w).FirstOrDefault();
			if (sourceDevice == null)
			{
				return;
			}
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData groupData = obj as DeviceData;
				if (groupData._operationType == OperationType.STUDENT_GROUP)
				{
					groupData._sourceIp = sourceDevice._sourceIp;
				}
			}
			foreach (DeviceData deviceData in this._allDeviceDataList._studentOutput)
			{
				deviceData._sourceIp = sourceDevice._sourceIp;
			}
			foreach (DeviceData deviceData in this._allDeviceDataList._otherClassroomsOutput)
			{
				deviceData._sourceIp = sourceDevice._sourceIp;
			}
		}

		/// <summary>
		/// Assigns sourceDevice as the destination's source. For a single click (isAll false),
		/// choosing the source already assigned clears it instead; an "All" pass always sets it.
		/// The "All" entry itself and other operation types are left untouched.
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
						// ToList walks a copy of the list while the loop rewrites the source of
						// every student and other-classroom display.
						foreach (DeviceData deviceData in this._allDeviceDataList._studentOutput.ToList())
						{
							deviceData._sourceIp = destinationDevice._sourceIp;
						}
						foreach (DeviceData deviceData in this._allDeviceDataList._otherClassroomsOutput.ToList())
						{
							deviceData._sourceIp = destinationDevice._sourceIp;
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
					// In stand-alone mode only the students sharing this entry's group name follow
					// its source.
					foreach (DeviceData deviceData in (from w in this._allDeviceDataList._studentOutput
					where w._groupName == destinationDevice._groupName
					select w).ToList())
					{
						deviceData._sourceIp = destinationDevice._sourceIp;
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

		/// <summary>
		/// Handles the order in which outputs are selected first and an input is clicked second. An
		/// "All" entry among the selections applies the source to every entry with isAll true;
		/// afterwards both selections are cleared and the change is sent.
		/// </summary>
		private void InputDeviceListBoxItem_MouseClick(object sender, RoutedEventArgs e)
		{
			if (this.OutputDeviceListBox.SelectedItems.Count > 0)
			{
				DeviceData sourceDevice = (sender as ListBoxItem).Content as DeviceData;
				foreach (object obj in this.OutputDeviceListBox.SelectedItems)
				{
					DeviceData deviceData = obj as DeviceData;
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

		/// <summary>
		/// Handles the order in which an input is selected first and an output is clicked second,
		/// using the first selected input. Without a selected input, clicking "All" leaves only it
		/// selected, and clicking another entry drops "All" from the selection, so the two are
		/// never mixed.
		/// </summary>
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
			if (deviceData._operationType == OperationType.ALL)
			{
				this.OutputDeviceListBox.UnselectAll();
				this.OutputDeviceListBox.SelectedIndex = 0;
				return;
			}
			// Iterates a copy because removing items from SelectedItems while enumerating it would
			// invalidate the enumerator.
			foreach (object obj in new ArrayList(this.OutputDeviceListBox.SelectedItems))
			{
				DeviceData selectedData = obj as DeviceData;
				if (selectedData._operationType == OperationType.ALL)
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
		/// Every routing change ends here. The "All" source is computed before colours and arrows,
		/// packets are sent after the screen update, and the lists are saved last.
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
			bool isWide = false;
			// Both lists must have fewer than five items for the wide tiles (179) to be used;
			// otherwise the tiles are 65 wide.
			if (this.InputDeviceListBox.Items.Count < 5 && this.OutputDeviceListBox.Items.Count < 5)
			{
				isWide = true;
			}
			int fontSize = 12;
			VbUtil vbUtil = new VbUtil();
			// Version 7 gets a 10-point font; every other version gets 12.
			if (vbUtil.GetWindowVersion() == 7)
			{
				fontSize = 10;
			}
			foreach (object obj in this.InputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				deviceData._borderColor = "White";
				deviceData._backgroundColor = "White";
				if (isWide)
				{
					deviceData._widthSize = 179;
				}
				else
				{
					deviceData._widthSize = 65;
				}
				deviceData._panelFontSize = fontSize;
			}
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData outputDevice = obj as DeviceData;
				outputDevice._borderColor = "White";
				outputDevice._backgroundColor = "White";
				// The "All" entry gets fixed dark colours, but a source assigned to it overwrites
				// its border below.
				if (outputDevice._operationType == OperationType.ALL)
				{
					outputDevice._borderColor = "#273238";
					outputDevice._backgroundColor = "#273238";
				}
				if (isWide)
				{
					outputDevice._widthSize = 179;
				}
				else
				{
					outputDevice._widthSize = 65;
				}
				outputDevice._panelFontSize = fontSize;
				if (outputDevice._sourceIp != null && !(outputDevice._sourceIp == ""))
				{
					DeviceDataList inputDeviceDataList = this.InputDeviceListBox.ItemsSource as DeviceDataList;
					DeviceData sourceDevice = (from w in inputDeviceDataList
					where w._ipAddress == outputDevice._sourceIp
					select w).FirstOrDefault();
					if (sourceDevice != null)
					{
						// The source's index in the input list picks its colour, so every output
						// routed from the same input shares that border colour.
						int sourceIndex = this.InputDeviceListBox.Items.IndexOf(sourceDevice);
						DeviceData sourceData = this.InputDeviceListBox.Items[sourceIndex] as DeviceData;
						sourceData._borderColor = ColorSelector.GetIndexColor(sourceIndex).ToString();
						outputDevice._borderColor = sourceData._borderColor;
					}
				}
			}
			this.InputDeviceListBox.Items.Refresh();
			this.OutputDeviceListBox.Items.Refresh();
			// The layout must be current before RedrawArrow reads the container positions.
			base.UpdateLayout();
		}

		/// <summary>
		/// Draws one arrow for each routed output whose source is in the input list, in window
		/// coordinates. An input at (100,50) that is 60 wide and 40 high starts its arrow at
		/// (130,88); the arrow ends at the top centre of the output container.
		/// </summary>
		private void RedrawArrow()
		{
			this._arrowManager.ClearArrowLine();
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._sourceIp != null && !(deviceData._sourceIp == ""))
				{
					DeviceDataList inputDeviceDataList = this.InputDeviceListBox.ItemsSource as DeviceDataList;
					DeviceData sourceDevice = (from w in inputDeviceDataList
					where w._ipAddress == deviceData._sourceIp
					select w).FirstOrDefault();
					if (sourceDevice != null)
					{
						int sourceIndex = this.InputDeviceListBox.Items.IndexOf(sourceDevice);
						FrameworkElement sourceElement = this.InputDeviceListBox.ItemContainerGenerator.ContainerFromItem(sourceDevice) as FrameworkElement;
						FrameworkElement destinationElement = this.OutputDeviceListBox.ItemContainerGenerator.ContainerFromItem(deviceData) as FrameworkElement;
						Point startPoint = sourceElement.TransformToAncestor(this).Transform(new Point(0.0, 0.0));
						double sourceWidth = (double)sourceElement.GetValue(FrameworkElement.ActualWidthProperty);
						double sourceHeight = (double)sourceElement.GetValue(FrameworkElement.ActualHeightProperty);
						startPoint.X += sourceWidth / 2.0;
						startPoint.Y += sourceHeight - 2.0;
						Point endPoint = destinationElement.TransformToAncestor(this).Transform(new Point(0.0, 0.0));
						double destinationWidth = (double)destinationElement.GetValue(FrameworkElement.ActualWidthProperty);
						endPoint.X += destinationWidth / 2.0;
						ArrowLine arrowLine = new ArrowLine();
						arrowLine._startPoint = startPoint;
						arrowLine._endPoint = endPoint;
						// The source index is passed so the arrow can match the colour that
						// ColorSelector gave that input's border.
						this._arrowManager.AddArrowLine(arrowLine, sourceIndex);
					}
				}
			}
			this._arrowManager.Redraw();
		}

		/// <summary>
		/// Gathers the target displays behind each non-"All" entry and sends packets only where
		/// _currentSourceIp differs from _sourceIp, so repeated refreshes send nothing new. ENABLE
		/// carries the source address; DISABLE has an empty payload.
		/// </summary>
		private void SendDeviceSetting()
		{
			PacketMaker packetMaker = new PacketMaker();
			bool isGroupSent = false;
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				// hasSource is false when the entry has no source or its source is not among the
				// inputs; its targets are then disabled.
				bool hasSource = true;
				DeviceData deviceData = obj as DeviceData;
				DeviceDataList deviceDataList = new DeviceDataList();
				if (deviceData._operationType != OperationType.ALL)
				{
					if (deviceData._sourceIp == null || deviceData._sourceIp == "")
					{
						hasSource = false;
					}
					DeviceDataList inputDeviceDataList = this.InputDeviceListBox.ItemsSource as DeviceDataList;
					DeviceData sourceDevice = (from w in inputDeviceDataList
					where w._ipAddress == deviceData._sourceIp
					select w).FirstOrDefault();
					if (sourceDevice == null)
					{
						hasSource = false;
					}
					if (deviceData._operationType == OperationType.DEVICE)
					{
						deviceDataList.Add(deviceData);
					}
					else if (deviceData._operationType == OperationType.STUDENT_GROUP)
					{
						if (this._isIntegrate)
						{
							// In integrate mode the first group entry sends to all student and
							// other-classroom displays, and later group entries are skipped.
							if (isGroupSent)
							{
								continue;
							}
							isGroupSent = true;
							foreach (DeviceData device in this._allDeviceDataList._studentOutput.ToList())
							{
								deviceDataList.Add(device);
							}
							foreach (DeviceData device in this._allDeviceDataList._otherClassroomsOutput.ToList())
							{
								deviceDataList.Add(device);
							}
						}
						else
						{
							foreach (DeviceData device in (from w in this._allDeviceDataList._studentOutput
							where w._groupName == deviceData._groupName
							select w).ToList())
							{
								deviceDataList.Add(device);
							}
							if (this._isChangeIntegrate)
							{
								foreach (DeviceData device in this._allDeviceDataList._otherClassroomsOutput.ToList())
								{
									deviceDataList.Add(device);
								}
							}
							if (!isGroupSent)
							{
								isGroupSent = true;
							}
						}
					}
					foreach (DeviceData targetDevice in deviceDataList)
					{
						if (targetDevice._currentSourceIp != targetDevice._sourceIp)
						{
							if (hasSource && targetDevice._sourceIp != "")
							{
								this._udp.SendPacket(packetMaker.Make(targetDevice._ipAddress, "VW_BASIC_ENABLE", "0/0/0/0/0/0/" + targetDevice._sourceIp));
								targetDevice._currentSourceIp = targetDevice._sourceIp;
							}
							else
							{
								this._udp.SendPacket(packetMaker.Make(targetDevice._ipAddress, "VW_BASIC_DISABLE", ""));
								targetDevice._currentSourceIp = "";
							}
						}
					}
				}
			}
			// Cleared after one pass, so only the first send after an integrate toggle includes
			// other-classroom displays in per-group sends.
			this._isChangeIntegrate = false;
		}

		private void ButtonAllCancel_Click(object sender, RoutedEventArgs e)
		{
			if (!this.CheckFastInputButton())
			{
				ButtonDelayController.SetButtonDisableDelay(sender, 2000.0);
			}
			// SetAllCancel only clears the sources; RefreshDeviceControl sends the disable packets
			// and saves.
			this.SetAllCancel();
			this.RefreshDeviceControl();
		}

		/// <summary>
		/// Clears the source of every output entry; a group entry also clears all student displays.
		/// Nothing is sent here, so callers must follow with SendDeviceSetting.
		/// </summary>
		private void SetAllCancel()
		{
			ApplicationTypeControl applicationTypeControl = new ApplicationTypeControl();
			foreach (object obj in this.OutputDeviceListBox.Items)
			{
				DeviceData deviceData = obj as DeviceData;
				if (deviceData._operationType == OperationType.STUDENT_GROUP)
				{
					foreach (DeviceData studentDevice in this._allDeviceDataList._studentOutput)
					{
						studentDevice._sourceIp = "";
					}
					// Other-classroom displays are cleared only on a stand-alone panel in integrate
					// mode.
					if (applicationTypeControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.STAND_ALONE && this._isIntegrate)
					{
						foreach (DeviceData otherClassroomsDevice in this._allDeviceDataList._otherClassroomsOutput)
						{
							otherClassroomsDevice._sourceIp = "";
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

		/// <summary>
		/// Returns true after disabling the four header buttons for five seconds when
		/// FastInputDefence reports rapid input; callers disable only the clicked button for two
		/// seconds when it returns false.
		/// </summary>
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

		/// <summary>
		/// Gives the anonymous methods a concrete delegate type, which Dispatcher.Invoke needs
		/// before it can take them as a Delegate.
		/// </summary>
		private delegate void MyDelegate();
	}
}
