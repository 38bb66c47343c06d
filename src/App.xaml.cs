/*
 * Ensures only one copy of the application runs, using a named system-wide mutex that a second
 * launch finds already created, and sets the Japanese UI culture before that check.
 */
using Valtero.Util;
using System;
using System.Threading;
using System.Windows;

namespace Valtero
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        const int MINIMUM_SPLASH_TIME = 1500;
        const int SPLASH_FADE_TIME = 500;

        /// <summary>
        /// Kept in a field so the mutex stays referenced, and therefore owned, for the life of the
        /// process.
        /// </summary>
        private Mutex _mutex = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            VbUtil vbUtil = new VbUtil();
            vbUtil.SetJapaneseUICulture();

            string mutexName = "S600-OP";
            bool createdNew;

            try
            {
                // The constructor both opens and asks for initial ownership; createdNew is false
                // when another process has already made a mutex of this name.
                this._mutex = new Mutex(true, mutexName, out createdNew);

                //Mutexがすでに作成されていた場合は処理を終了する
                if (createdNew)
                {
                    //以下にOnStartup処理を記載する
                    base.OnStartup(e);
                }
                else
                {
                    App.Current.Shutdown();
                }
            }
            catch (Exception)
            {
                // If the mutex cannot be opened at all, the application exits rather than
                // starting.
                App.Current.Shutdown();
            }
        }
    }
}
