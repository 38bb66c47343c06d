/*
 * Disables a WPF button and re-enables it with a one-shot DispatcherTimer after delay
 * milliseconds.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Valtero.Util
{
    public static class ButtonDelayController
    {
        /// <summary>
        /// Counts pending delays per button Name; it is static and shared by every button that has
        /// that Name.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, int> _delayCounter = new System.Collections.Generic.Dictionary<string, int>();
        /// <summary>
        /// 指定時間ボタンを操作不可にする
        /// </summary>
        /// <param name="sender">イベントが発生したボタンオブジェクト</param>
        /// <param name="delay">指定秒数</param>
        public static void SetButtonDisableDelay(object sender, double delay)
        {
            Button buttonObject = sender as Button;

            // Named buttons are counted so that overlapping delays keep them disabled: two presses
            // give a count of 2, the first tick lowers it to 1, and only the second tick
            // re-enables the button.
            if(buttonObject.Name != null && buttonObject.Name != "")
            {
                if(!_delayCounter.ContainsKey(buttonObject.Name) )
                {
                    _delayCounter[buttonObject.Name] = 0;
                }
                _delayCounter[buttonObject.Name]++;
            }
            
            buttonObject.IsEnabled = false; 


            DispatcherTimer timer = new DispatcherTimer();
            // delay is taken as milliseconds, not seconds.
            timer.Interval = TimeSpan.FromMilliseconds(delay);
            // Ticks run on the dispatcher thread, and stopping the timer inside the handler makes
            // it fire only once.
            timer.Tick += (obj, eventArgs) =>
            {
                if (buttonObject.Name != null && buttonObject.Name != "")
                {
                    _delayCounter[buttonObject.Name] --;
                    if (_delayCounter[buttonObject.Name] <= 0)
                    {
                        buttonObject.IsEnabled = true;
                    }
                }
                else
                {
                    // Unnamed buttons are not counted, so each timer re-enables the button on its
                    // own tick.
                    buttonObject.IsEnabled = true;
                }
                (obj as DispatcherTimer).Stop();
            };
            timer.Start();
        }

        /// <summary>
        /// 指定時間ボタンを操作不可にする。重複させない
        /// </summary>
        /// <param name="sender">イベントが発生したボタンオブジェクト</param>
        /// <param name="delay">指定秒数</param>
        public static void SetButtonDisableDelayNotDuplicate(object sender, double delay = 300.0)
        {
            Button buttonObject = sender as Button;

            // No counter is kept here; each call's timer re-enables the button on its own tick, by
            // default after 300 ms.
            buttonObject.IsEnabled = false;

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(delay);
            timer.Tick += (obj, eventArgs) =>
            {
                buttonObject.IsEnabled = true;
                (obj as DispatcherTimer).Stop();
            };
            timer.Start();
        }
    }
}
