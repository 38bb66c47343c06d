namespace Valtero.Properties {
    /// <summary>
    ///   指定されたカルチャおよびリソース参照の種類に厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder によって自動的に生成されました
    // クラスを再生成するには、次のコマンド ラインを実行するか、または VS プロジェクトをビルド解除/再ビルドします。
    // StronglyTypedResourceBuilder クラスは ResGen または Visual Studio のようなツールを使用して
    // .ResX ファイルのようなファイルから生成されます。
    // メンバー名を変更する場合は、.ResX ファイルを編集したあと ResGen を
    // "/str" オプションと共に実行し直すか、または VS プロジェクトをビルド解除/再ビルドしてください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valtero.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AllDecoder {
            get {
                return ResourceManager.GetString("AllDecoder", resourceCulture);
            }
        }
        
        public static string AllDevice {
            get {
                return ResourceManager.GetString("AllDevice", resourceCulture);
            }
        }
        
        public static string AllEncoder {
            get {
                return ResourceManager.GetString("AllEncoder", resourceCulture);
            }
        }
        
        public static string ApplicationVersion {
            get {
                return ResourceManager.GetString("ApplicationVersion", resourceCulture);
            }
        }
        
        public static string DefaultSchoolName {
            get {
                return ResourceManager.GetString("DefaultSchoolName", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonApply {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonApply", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonDeviceReboot {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonDeviceReboot", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonEdidSetting {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonEdidSetting", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonFirmwareUpdate {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonFirmwareUpdate", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonMessageApplied {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonMessageApplied", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonMessageChanged {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonMessageChanged", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonMessageRestarted {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonMessageRestarted", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonMessageUpdated {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonMessageUpdated", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonPowerSave {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonPowerSave", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonResolutionSetting {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonResolutionSetting", resourceCulture);
            }
        }
        
        public static string DetailSetting_ButtonSaveDefaultSetting {
            get {
                return ResourceManager.GetString("DetailSetting_ButtonSaveDefaultSetting", resourceCulture);
            }
        }
        
        public static string DetailSetting_Change {
            get {
                return ResourceManager.GetString("DetailSetting_Change", resourceCulture);
            }
        }
        
        public static string DetailSetting_CheckBoxForceMute {
            get {
                return ResourceManager.GetString("DetailSetting_CheckBoxForceMute", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupApplication {
            get {
                return ResourceManager.GetString("DetailSetting_GroupApplication", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupDefaultSetting {
            get {
                return ResourceManager.GetString("DetailSetting_GroupDefaultSetting", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupDeviceControl {
            get {
                return ResourceManager.GetString("DetailSetting_GroupDeviceControl", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupFirmware {
            get {
                return ResourceManager.GetString("DetailSetting_GroupFirmware", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupSaveDefaultSetting {
            get {
                return ResourceManager.GetString("DetailSetting_GroupSaveDefaultSetting", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupSchoolName {
            get {
                return ResourceManager.GetString("DetailSetting_GroupSchoolName", resourceCulture);
            }
        }
        
        public static string DetailSetting_GroupSound {
            get {
                return ResourceManager.GetString("DetailSetting_GroupSound", resourceCulture);
            }
        }
        
        public static string DetailSetting_NetworkIp {
            get {
                return ResourceManager.GetString("DetailSetting_NetworkIp", resourceCulture);
            }
        }
        
        public static string DetailSetting_SchoolNameChange {
            get {
                return ResourceManager.GetString("DetailSetting_SchoolNameChange", resourceCulture);
            }
        }
        
        public static string DetailSetting_Version {
            get {
                return ResourceManager.GetString("DetailSetting_Version", resourceCulture);
            }
        }
        
        public static string DeviceReboot_ButtonReboot {
            get {
                return ResourceManager.GetString("DeviceReboot_ButtonReboot", resourceCulture);
            }
        }
        
        public static string DeviceReboot_SelectDevice {
            get {
                return ResourceManager.GetString("DeviceReboot_SelectDevice", resourceCulture);
            }
        }
        
        public static string DeviceReboot_TitleDeviceReboot {
            get {
                return ResourceManager.GetString("DeviceReboot_TitleDeviceReboot", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_ButtonClose {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_ButtonClose", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_ButtonSaveAndReboot {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_ButtonSaveAndReboot", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_DefaultGateway {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_DefaultGateway", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_DeviceSettingDialog {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_DeviceSettingDialog", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_IpAddress {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_IpAddress", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_IpMode {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_IpMode", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_RadioButton_Dhcp {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_RadioButton_Dhcp", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_RadioButton_StaticIp {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_RadioButton_StaticIp", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_SelectDevice {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_SelectDevice", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_SubnetMast {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_SubnetMast", resourceCulture);
            }
        }
        
        public static string DeviceSettingDialog_Title {
            get {
                return ResourceManager.GetString("DeviceSettingDialog_Title", resourceCulture);
            }
        }
        
        public static string Edid_ButtonRead {
            get {
                return ResourceManager.GetString("Edid_ButtonRead", resourceCulture);
            }
        }
        
        public static string Edid_ButtonWrite {
            get {
                return ResourceManager.GetString("Edid_ButtonWrite", resourceCulture);
            }
        }
        
        public static string Edid_Fail {
            get {
                return ResourceManager.GetString("Edid_Fail", resourceCulture);
            }
        }
        
        public static string Edid_MessageTitle {
            get {
                return ResourceManager.GetString("Edid_MessageTitle", resourceCulture);
            }
        }
        
        public static string Edid_Ok {
            get {
                return ResourceManager.GetString("Edid_Ok", resourceCulture);
            }
        }
        
        public static string Edid_RadioButtonEdidLearning {
            get {
                return ResourceManager.GetString("Edid_RadioButtonEdidLearning", resourceCulture);
            }
        }
        
        public static string Edid_RadioButtonInitialValue {
            get {
                return ResourceManager.GetString("Edid_RadioButtonInitialValue", resourceCulture);
            }
        }
        
        public static string Edid_RadioButtonInitialValue2K {
            get {
                return ResourceManager.GetString("Edid_RadioButtonInitialValue2K", resourceCulture);
            }
        }
        
        public static string Edid_RadioButtonInitialValue4K {
            get {
                return ResourceManager.GetString("Edid_RadioButtonInitialValue4K", resourceCulture);
            }
        }
        
        public static string Edid_Success {
            get {
                return ResourceManager.GetString("Edid_Success", resourceCulture);
            }
        }
        
        public static string Edid_TitleEdidSetting {
            get {
                return ResourceManager.GetString("Edid_TitleEdidSetting", resourceCulture);
            }
        }
        
        public static string Firmware_ButtonOpen {
            get {
                return ResourceManager.GetString("Firmware_ButtonOpen", resourceCulture);
            }
        }
        
        public static string Firmware_ButtonUpload {
            get {
                return ResourceManager.GetString("Firmware_ButtonUpload", resourceCulture);
            }
        }
        
        public static string Firmware_CannotReachToDevice {
            get {
                return ResourceManager.GetString("Firmware_CannotReachToDevice", resourceCulture);
            }
        }
        
        public static string Firmware_ConnectionLost {
            get {
                return ResourceManager.GetString("Firmware_ConnectionLost", resourceCulture);
            }
        }
        
        public static string Firmware_CurrentVersion {
            get {
                return ResourceManager.GetString("Firmware_CurrentVersion", resourceCulture);
            }
        }
        
        public static string Firmware_DialogMessageTitle {
            get {
                return ResourceManager.GetString("Firmware_DialogMessageTitle", resourceCulture);
            }
        }
        
        public static string Firmware_SelectDevice {
            get {
                return ResourceManager.GetString("Firmware_SelectDevice", resourceCulture);
            }
        }
        
        public static string Firmware_SelectedDevice {
            get {
                return ResourceManager.GetString("Firmware_SelectedDevice", resourceCulture);
            }
        }
        
        public static string Firmware_SelectFirmwareFile {
            get {
                return ResourceManager.GetString("Firmware_SelectFirmwareFile", resourceCulture);
            }
        }
        
        public static string Firmware_SelectProfer {
            get {
                return ResourceManager.GetString("Firmware_SelectProfer", resourceCulture);
            }
        }
        
        public static string Firmware_SelectTheCorrect {
            get {
                return ResourceManager.GetString("Firmware_SelectTheCorrect", resourceCulture);
            }
        }
        
        public static string Firmware_StartUpdate {
            get {
                return ResourceManager.GetString("Firmware_StartUpdate", resourceCulture);
            }
        }
        
        public static string Firmware_TitleFirmwareUpdate {
            get {
                return ResourceManager.GetString("Firmware_TitleFirmwareUpdate", resourceCulture);
            }
        }
        
        public static string Firmware_UpdateCompleted {
            get {
                return ResourceManager.GetString("Firmware_UpdateCompleted", resourceCulture);
            }
        }
        
        public static string Firmware_UpdateFailed {
            get {
                return ResourceManager.GetString("Firmware_UpdateFailed", resourceCulture);
            }
        }
        
        public static string GroupIconDialog_Accept {
            get {
                return ResourceManager.GetString("GroupIconDialog_Accept", resourceCulture);
            }
        }
        
        public static string GroupIconDialog_Cancel {
            get {
                return ResourceManager.GetString("GroupIconDialog_Cancel", resourceCulture);
            }
        }
        
        public static string GroupIconDialog_Title {
            get {
                return ResourceManager.GetString("GroupIconDialog_Title", resourceCulture);
            }
        }
        
        public static string IconDialog_Accept {
            get {
                return ResourceManager.GetString("IconDialog_Accept", resourceCulture);
            }
        }
        
        public static string IconDialog_Cancel {
            get {
                return ResourceManager.GetString("IconDialog_Cancel", resourceCulture);
            }
        }
        
        public static string IconDialog_Name {
            get {
                return ResourceManager.GetString("IconDialog_Name", resourceCulture);
            }
        }
        
        public static string IconDialog_SelectAIcon {
            get {
                return ResourceManager.GetString("IconDialog_SelectAIcon", resourceCulture);
            }
        }
        
        public static string IconDialog_Title {
            get {
                return ResourceManager.GetString("IconDialog_Title", resourceCulture);
            }
        }
        
        public static string IconDialog_UploadIcon {
            get {
                return ResourceManager.GetString("IconDialog_UploadIcon", resourceCulture);
            }
        }
        
        public static string MessageBox_Cancel {
            get {
                return ResourceManager.GetString("MessageBox_Cancel", resourceCulture);
            }
        }
        
        public static string MessageBox_Ok {
            get {
                return ResourceManager.GetString("MessageBox_Ok", resourceCulture);
            }
        }
        
        public static string MessageBox_Ok_English {
            get {
                return ResourceManager.GetString("MessageBox_Ok_English", resourceCulture);
            }
        }
        
        public static string Password_Title {
            get {
                return ResourceManager.GetString("Password_Title", resourceCulture);
            }
        }
        
        public static string Password_Wrong {
            get {
                return ResourceManager.GetString("Password_Wrong", resourceCulture);
            }
        }
        
        public static string PowerSave_ButtonApply {
            get {
                return ResourceManager.GetString("PowerSave_ButtonApply", resourceCulture);
            }
        }
        
        public static string PowerSave_LabelDecoder {
            get {
                return ResourceManager.GetString("PowerSave_LabelDecoder", resourceCulture);
            }
        }
        
        public static string PowerSave_LabelPowerSave {
            get {
                return ResourceManager.GetString("PowerSave_LabelPowerSave", resourceCulture);
            }
        }
        
        public static string PowerSave_LabelSecond {
            get {
                return ResourceManager.GetString("PowerSave_LabelSecond", resourceCulture);
            }
        }
        
        public static string PowerSave_Title {
            get {
                return ResourceManager.GetString("PowerSave_Title", resourceCulture);
            }
        }
        
        public static string Relation_DeviceType {
            get {
                return ResourceManager.GetString("Relation_DeviceType", resourceCulture);
            }
        }
        
        public static string Relation_Title {
            get {
                return ResourceManager.GetString("Relation_Title", resourceCulture);
            }
        }
        
        public static string Resolution_ButtonChange {
            get {
                return ResourceManager.GetString("Resolution_ButtonChange", resourceCulture);
            }
        }
        
        public static string Resolution_ComboBoxSameInput {
            get {
                return ResourceManager.GetString("Resolution_ComboBoxSameInput", resourceCulture);
            }
        }
        
        public static string Resolution_Resolution {
            get {
                return ResourceManager.GetString("Resolution_Resolution", resourceCulture);
            }
        }
        
        public static string Resolution_TitleResolutionSetting {
            get {
                return ResourceManager.GetString("Resolution_TitleResolutionSetting", resourceCulture);
            }
        }
        
        public static string SaveDefaultSetting_Load {
            get {
                return ResourceManager.GetString("SaveDefaultSetting_Load", resourceCulture);
            }
        }
        
        public static string SaveDefaultSetting_NotExist {
            get {
                return ResourceManager.GetString("SaveDefaultSetting_NotExist", resourceCulture);
            }
        }
        
        public static string SaveDefaultSetting_Success {
            get {
                return ResourceManager.GetString("SaveDefaultSetting_Success", resourceCulture);
            }
        }
        
        public static string SaveDefaultSetting_Title {
            get {
                return ResourceManager.GetString("SaveDefaultSetting_Title", resourceCulture);
            }
        }
        
        public static string Setting_AlreadyRegistered {
            get {
                return ResourceManager.GetString("Setting_AlreadyRegistered", resourceCulture);
            }
        }
        
        public static string Setting_ButtonAutoIp {
            get {
                return ResourceManager.GetString("Setting_ButtonAutoIp", resourceCulture);
            }
        }
        
        public static string Setting_ButtonReboot {
            get {
                return ResourceManager.GetString("Setting_ButtonReboot", resourceCulture);
            }
        }
        
        public static string Setting_ButtonSearch {
            get {
                return ResourceManager.GetString("Setting_ButtonSearch", resourceCulture);
            }
        }
        
        public static string Setting_CenterMonitor {
            get {
                return ResourceManager.GetString("Setting_CenterMonitor", resourceCulture);
            }
        }
        
        public static string Setting_ColumnDeviceType {
            get {
                return ResourceManager.GetString("Setting_ColumnDeviceType", resourceCulture);
            }
        }
        
        public static string Setting_ColumnGroupName {
            get {
                return ResourceManager.GetString("Setting_ColumnGroupName", resourceCulture);
            }
        }
        
        public static string Setting_ColumnIcon {
            get {
                return ResourceManager.GetString("Setting_ColumnIcon", resourceCulture);
            }
        }
        
        public static string Setting_ColumnIp {
            get {
                return ResourceManager.GetString("Setting_ColumnIp", resourceCulture);
            }
        }
        
        public static string Setting_ColumnName {
            get {
                return ResourceManager.GetString("Setting_ColumnName", resourceCulture);
            }
        }
        
        public static string Setting_ColumnState {
            get {
                return ResourceManager.GetString("Setting_ColumnState", resourceCulture);
            }
        }
        
        public static string Setting_ColumnTag {
            get {
                return ResourceManager.GetString("Setting_ColumnTag", resourceCulture);
            }
        }
        
        public static string Setting_Decoder {
            get {
                return ResourceManager.GetString("Setting_Decoder", resourceCulture);
            }
        }
        
        public static string Setting_DecoderLabel {
            get {
                return ResourceManager.GetString("Setting_DecoderLabel", resourceCulture);
            }
        }
        
        public static string Setting_DuplicateIp {
            get {
                return ResourceManager.GetString("Setting_DuplicateIp", resourceCulture);
            }
        }
        
        public static string Setting_Encoder {
            get {
                return ResourceManager.GetString("Setting_Encoder", resourceCulture);
            }
        }
        
        public static string Setting_EnterValidIp {
            get {
                return ResourceManager.GetString("Setting_EnterValidIp", resourceCulture);
            }
        }
        
        public static string Setting_Error {
            get {
                return ResourceManager.GetString("Setting_Error", resourceCulture);
            }
        }
        
        public static string Setting_GroupA {
            get {
                return ResourceManager.GetString("Setting_GroupA", resourceCulture);
            }
        }
        
        public static string Setting_GroupActiveLearningOutputDeviceList {
            get {
                return ResourceManager.GetString("Setting_GroupActiveLearningOutputDeviceList", resourceCulture);
            }
        }
        
        public static string Setting_GroupB {
            get {
                return ResourceManager.GetString("Setting_GroupB", resourceCulture);
            }
        }
        
        public static string Setting_GroupInputDeviceList {
            get {
                return ResourceManager.GetString("Setting_GroupInputDeviceList", resourceCulture);
            }
        }
        
        public static string Setting_GroupInputDeviceSearchList {
            get {
                return ResourceManager.GetString("Setting_GroupInputDeviceSearchList", resourceCulture);
            }
        }
        
        public static string Setting_GroupOtherClassrooms {
            get {
                return ResourceManager.GetString("Setting_GroupOtherClassrooms", resourceCulture);
            }
        }
        
        public static string Setting_GroupOutputDeviceList {
            get {
                return ResourceManager.GetString("Setting_GroupOutputDeviceList", resourceCulture);
            }
        }
        
        public static string Setting_GroupOutputDeviceSearchList {
            get {
                return ResourceManager.GetString("Setting_GroupOutputDeviceSearchList", resourceCulture);
            }
        }
        
        public static string Setting_GroupStudentOutputDeviceList {
            get {
                return ResourceManager.GetString("Setting_GroupStudentOutputDeviceList", resourceCulture);
            }
        }
        
        public static string Setting_LabelGroupName {
            get {
                return ResourceManager.GetString("Setting_LabelGroupName", resourceCulture);
            }
        }
        
        public static string Setting_NotChangeDeviceData {
            get {
                return ResourceManager.GetString("Setting_NotChangeDeviceData", resourceCulture);
            }
        }
        
        public static string Setting_Off {
            get {
                return ResourceManager.GetString("Setting_Off", resourceCulture);
            }
        }
        
        public static string Setting_On {
            get {
                return ResourceManager.GetString("Setting_On", resourceCulture);
            }
        }
        
        public static string Setting_SelectDevice {
            get {
                return ResourceManager.GetString("Setting_SelectDevice", resourceCulture);
            }
        }
        
        public static string Setting_TabInputDevice {
            get {
                return ResourceManager.GetString("Setting_TabInputDevice", resourceCulture);
            }
        }
        
        public static string Setting_TabOutputDevice {
            get {
                return ResourceManager.GetString("Setting_TabOutputDevice", resourceCulture);
            }
        }
        
        public static string Setting_TabSetting {
            get {
                return ResourceManager.GetString("Setting_TabSetting", resourceCulture);
            }
        }
        
        public static string Setting_Title {
            get {
                return ResourceManager.GetString("Setting_Title", resourceCulture);
            }
        }
    }
}
