/*
 * A launcher window whose constructor runs VbUtil.SettingIpConfig, opens RelationModeWindow when
 * the application type is RELATION and PanelWindow for every other type, and then closes itself.
 */
using Valtero.Util;
using System.Windows;
using System.Windows.Controls;

namespace Valtero
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            ApplicationTypeControl applicationControl = new ApplicationTypeControl();
            VbUtil vbUtil = new VbUtil();
            vbUtil.SettingIpConfig();

            /// 起動パラメータによって起動するアプリケーションを変更する
            if (applicationControl.GetApplicationType() == ApplicationTypeControl.ApplicationType.RELATION)
            {
                RelationModeWindow relationModeWindow = new RelationModeWindow();
                // The new window becomes the application's main window before this one closes, so
                // Application.Current.MainWindow does not point at the closed launcher.
                Application.Current.MainWindow = relationModeWindow;
                relationModeWindow.Show();
            }
            else
            {
                PanelWindow panelWindow = new PanelWindow();
                Application.Current.MainWindow = panelWindow;
                panelWindow.Show();
            }

            this.Close();
        }
    }

}
