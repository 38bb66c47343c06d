/*
 * Follows one device's firmware update after it has started. A DispatcherTimer ticks every 3
 * seconds, and each tick starts a background poll that pings the device and reads
 * update_fw_result.txt over HTTP into the res field, then acts on res as it stands. "FAILED",
 * "DONE. Rebooting..." and 10 consecutive "CONNECTION LOST" results each stop the timer and
 * decrement FirmwareUpdate.successCount, and whichever device brings it to 0 shows the completion
 * summary. "Please wait..." only resets retryCount, and other values change nothing.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using Valtero.DeviceControl;
using Valtero.Util;

namespace Valtero.Common
{
    public class FirmwareUpdateStatusTimer
    {
        DispatcherTimer timer;
        Valtero.DeviceControl.DeviceData selectedDevice;
        FirmwareUpdate firmwareUpdate;
        /// <summary>
        /// Holds the trimmed body of the last successful HTTP read, or "CONNECTION LOST" after a
        /// failed ping. The poll thread writes it and Timer_Tick reads it; it is empty until the
        /// first poll writes it and keeps its value when a poll throws.
        /// </summary>
        String res = "";
        /// <summary>
        /// The poll thread still running, if any; a tick starts no new poll while it runs.
        /// </summary>
        Thread pollThread;
        /// <summary>
        /// At 3 seconds per tick, 10 consecutive losses end tracking after about 30 seconds.
        /// </summary>
        int retryCount = 10;

        public FirmwareUpdateStatusTimer(Valtero.DeviceControl.DeviceData selectedDevice, FirmwareUpdate firmwareupdate)
        {
            firmwareUpdate = firmwareupdate;
            this.selectedDevice = selectedDevice;
            // DispatcherTimer raises Tick on the dispatcher of the thread that creates it, and
            // Timer_Tick updates FirmwareUpdate's controls from there.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
            firmwareUpdate.textblockConsoleOutput.AppendText(selectedDevice._ipAddress + " : " + Valtero.Properties.Resources.Firmware_StartUpdate + "\n");
        }



        private void Timer_Tick(object sender, EventArgs e)
        {
            VbUtil vbUtil = new VbUtil();
            try
            {
                // Each tick starts a new thread to poll the device, so a slow request does not
                // block the UI; a poll still running is left to finish first.
                if (pollThread == null || !pollThread.IsAlive)
                {
                    ThreadStart myProc = new ThreadStart(() => GetResponseFromDevice());
                    pollThread = new Thread(myProc);
                    pollThread.Start();
                }

                // res is read right after the poll thread starts, so it normally holds an earlier
                // poll's outcome, and each result is acted on up to one tick late.
                try
                {
                    if (res == "FAILED")
                    {
                        vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_UpdateFailed, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                        firmwareUpdate.textblockConsoleOutput.ScrollToEnd();　//一番最後って表示。
                        firmwareUpdate.textblockConsoleOutput.AppendText(selectedDevice._ipAddress + " : " + Valtero.Properties.Resources.Firmware_UpdateFailed + "\n");


                        // 失敗した場合は再起動を呼び出す
                        PacketMaker packetMaker = new PacketMaker();
                        CommonData commonData = new CommonData();
                        UdpPacket udpSync = commonData.GetUdp();
                        udpSync.SendPacket(packetMaker.Make(selectedDevice._ipAddress,
                                                            "REQUEST_REBOOT",
                                                            ""));

                        // Removing the handler and stopping the timer ends all further ticks, so
                        // each tracker decrements successCount at most once. Example: three
                        // started devices take it from 3 to 0, and only the third one to end shows
                        // the summary.
                        timer.Tick -= new EventHandler(Timer_Tick);
                        timer.Stop();

                        // A failed device ends too, so the summary still appears after the last one.
                        firmwareUpdate.successCount--;

                        if (firmwareUpdate.successCount == 0)
                        {
                            firmwareUpdate.progressbarFirmwareUpdate.IsIndeterminate = false;
                            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_UpdateCompleted, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                            firmwareUpdate.textblockConsoleOutput.ScrollToEnd();
                            firmwareUpdate.textblockConsoleOutput.AppendText(Valtero.Properties.Resources.Firmware_UpdateCompleted + "\n");
                        }
                    }
                    else if (res == "Please wait...")
                    {
                        // The device answered, so the count of losses starts again.
                        retryCount = 10;
                    }
                    else if (res == "DONE. Rebooting...")
                    {
                        // Every completed device starts the version refresh, not only the last
                        // one, and each start replaces the earlier refresh timer.
                        System.Console.WriteLine("{0} : firmware update completed.", selectedDevice._ipAddress);

                        firmwareUpdate.textblockConsoleOutput.ScrollToEnd();　//一番最後って表示。
                        firmwareUpdate.textblockConsoleOutput.AppendText(selectedDevice._ipAddress + " : " + Valtero.Properties.Resources.Firmware_UpdateCompleted + "\n");
                        timer.Tick -= new EventHandler(Timer_Tick);
                        timer.Stop();

                        firmwareUpdate.successCount--;

                        if (firmwareUpdate.successCount == 0)
                        {

                            firmwareUpdate.progressbarFirmwareUpdate.IsIndeterminate = false;
                            vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_UpdateCompleted, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                            firmwareUpdate.textblockConsoleOutput.ScrollToEnd();　//一番最後って表示。
                            firmwareUpdate.textblockConsoleOutput.AppendText(Valtero.Properties.Resources.Firmware_UpdateCompleted + "\n");
                        }

                        // 一定時間後、更新完了後の、デバイスファームウェアVersion が表示されないため、トリガー
                        firmwareUpdate.InvokeRefreshComboBox();
                    }
                    else if (res == "CONNECTION LOST")
                    {
                        System.Console.WriteLine("{0} : {1}", selectedDevice._ipAddress, Valtero.Properties.Resources.Firmware_CannotReachToDevice);
                        firmwareUpdate.textblockConsoleOutput.ScrollToEnd();　//一番最後って表示。
                        firmwareUpdate.textblockConsoleOutput.AppendText(selectedDevice._ipAddress + " : " + Valtero.Properties.Resources.Firmware_CannotReachToDevice + "\n");
                        // Only consecutive losses are counted; a "Please wait..." answer resets
                        // retryCount.
                        retryCount--;

                        // res is not cleared, so a poll that throws leaves "CONNECTION LOST" in
                        // place and the next tick counts it again. Example: ten ticks without an
                        // answer take retryCount from 10 to 0.
                        if (retryCount == 0)
                        {
                            firmwareUpdate.textblockConsoleOutput.ScrollToEnd();
                            firmwareUpdate.textblockConsoleOutput.AppendText(selectedDevice._ipAddress + " : " + Valtero.Properties.Resources.Firmware_ConnectionLost + "\n");
                            timer.Tick -= new EventHandler(Timer_Tick);
                            timer.Stop();

                            firmwareUpdate.successCount--;

                            // Unlike the completed case, a device that is given up on starts the
                            // version refresh only when it is the last to end.
                            if (firmwareUpdate.successCount == 0)
                            {

                                firmwareUpdate.progressbarFirmwareUpdate.IsIndeterminate = false;
                                vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_UpdateCompleted, Valtero.Properties.Resources.Firmware_DialogMessageTitle);
                                firmwareUpdate.textblockConsoleOutput.ScrollToEnd();　//一番最後って表示。
                                firmwareUpdate.textblockConsoleOutput.AppendText(Valtero.Properties.Resources.Firmware_UpdateCompleted + "\n");
                                //　一定時間後、更新完了後の、デバイスファームウェアVersion が表示されないため、トリガー
                                firmwareUpdate.InvokeRefreshComboBox();
                            }
                        }

                    }
                }//これがないとスレッド終了した時で実行時にスレッドエラーが出てしまうことがよくある。
                catch (Exception ex)
                {
                    // An error while handling a result is only logged, and the timer keeps
                    // ticking.
                    System.Console.WriteLine("{0} : exception - GetResponseFromDevice. " + ex, selectedDevice._ipAddress);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("\nResponse Exception : \n{0}", ex);
            }
        }

        private void GetResponseFromDevice()
        {
            try
            {
                VbUtil vbUtil = new VbUtil();

                using Ping ping = new Ping();

                //Pingを飛ばす
                PingReply reply = ping.Send(selectedDevice._ipAddress);

                //Pingに帰ってきた応答がSuccessならば
                if (reply.Status == IPStatus.Success)
                {
                    // Seconds since the Unix epoch. Added as a query value, it makes every poll's
                    // URL different, so a cache keyed on the URL cannot return an older copy of
                    // the file.
                    long unixTimestamp = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0))).TotalSeconds;
                    WebRequest req = WebRequest.Create("http://" + selectedDevice._ipAddress + "/update_fw_result.txt?timestamp=" + unixTimestamp);
                    using WebResponse res = req.GetResponse();
                    using System.IO.StreamReader sr = new System.IO.StreamReader(res.GetResponseStream());
                    // Trim removes surrounding whitespace such as a trailing newline, so "DONE.
                    // Rebooting..." followed by a line break still matches Timer_Tick's exact
                    // comparison.
                    this.res = sr.ReadToEnd().Trim();
                }
                else
                {
                    // A failed ping is recorded as "CONNECTION LOST", which Timer_Tick counts
                    // against retryCount.
                    this.res = "CONNECTION LOST";
                }
            }
            catch (Exception ex)
            {
                // An HTTP error or timeout is only logged and leaves res at the value from the
                // previous poll.
                System.Console.WriteLine("{0} : " + ex, selectedDevice._ipAddress);
            }
        }
    }
}
