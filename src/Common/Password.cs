/*
 * Code-behind for a password dialog. The password box gets focus on open. OK and the Return key
 * run the same check, which closes the dialog with DialogResult true on a match. Cancel sets
 * DialogResult false.
 */
using System;
using System.Windows;

namespace Valtero.Common
{
    using Valtero.Util;

    /// <summary>
    /// Password.xaml の相互作用ロジック
    /// </summary>
    public partial class Password : Window
    {
        public Password()
        {
            InitializeComponent();
            // Focus is set after InitializeComponent because the named controls exist only once
            // the XAML has loaded.
            TextBoxPassword.Focus();
        }


        /// <summary>パスワードチェック</summary>
        private void ButtonOk_Click(object sender, EventArgs e)
        {
            AcceptWindow();
        }


        /// <summary>ウィンドウを閉じる</summary>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }


        /// <summary>ウィンドウを承認して閉じる。</summary>
        private void AcceptWindow()
        {
            // The typed text is lowercased before it is compared with the fixed string, so the
            // letters may be typed in any case. On a mismatch the dialog stays open for another
            // try.
            if (TextBoxPassword.Text.ToLower() == "password_placeholder")
            {
                DialogResult = true;
            }
            else
            {
                VbUtil vbUtil = new VbUtil();
                vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Password_Wrong, Valtero.Properties.Resources.Password_Title);
            }
        }


        /// <summary>キー押下処理</summary>
        /// <param name="sender">省略可。送信オブジェクト。</param>
        /// <param name="e">省略可。イベント結果。</param>
        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Return:
                    // Return has the same effect as OK. Other keys fall through the switch and do
                    // nothing.
                    AcceptWindow();
                    break;
            }
        }

    }
}
