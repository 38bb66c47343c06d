/*
 * Uploads a firmware file to one device by an HTTP multipart POST to its astfwup.cgi address. The
 * constructor copies the device and file path into fields, starts a background thread that
 * performs the upload, and creates a FirmwareUpdateStatusTimer for the same device and screen. If
 * no firmware file name has been chosen, it only shows a message and neither the thread nor the
 * timer is created.
 */
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Threading;

namespace Valtero.Common
{
    using Valtero.DeviceControl;
    using Valtero.Util;

    /// <summary>前回選択済みのファームウェアファイルを自動で適用する。</summary>
    public class UpdateSelectedFirmware
    {
        /// <summary>
        /// These fields are read by the upload thread, so they must be set before the thread
        /// starts.
        /// </summary>
        DeviceData selectedDevice;
        private string FirmwareFile;

        /// <summary>ファームウェアをアップデートする。</summary>
        /// <param name="selectedDevice">アップデートする端末</param>
        /// <param name="firmwareUpdate">ファームウェアアップデート画面</param>
        public UpdateSelectedFirmware(DeviceData selectedDevice, FirmwareUpdate firmwareUpdate)
        {
            this.selectedDevice = selectedDevice;
            FirmwareFile = firmwareUpdate.FirmwareFile;
            VbUtil vbUtil = new VbUtil();

            if (firmwareUpdate.SelectedFirmwareFileName == null)
            {
                // This check returns before the thread and timer are created, so nothing is sent
                // when no file has been chosen.
                vbUtil.ShowMessageBoxOk(Valtero.Properties.Resources.Firmware_SelectFirmwareFile, Valtero.Properties.Resources.Firmware_DialogMessageTitle);

                return;
            }

            // ポストするURLを指定する
            string url = "http://" + selectedDevice._ipAddress + "/cgi-bin/astfwup.cgi";

            ThreadStart threadStart = new ThreadStart(UploadFilesToRemoteUrl);
            Thread uploadThread = new Thread(threadStart);
            // The thread is started and not joined, so the constructor returns while the upload
            // runs.
            uploadThread.Start();

            // The status timer is created immediately after the thread starts, so it runs at the
            // same time as the upload rather than after it.
            FirmwareUpdateStatusTimer timer = new FirmwareUpdateStatusTimer(selectedDevice, firmwareUpdate);
        }


        /// <summary>選択された端末にファームウェアファイルを送信する。</summary>
        private void UploadFilesToRemoteUrl()
        {
            // The response text returned by the upload is discarded here. A file or connection
            // error is logged, as a WebException is, instead of ending the program.
            try
            {
                UploadFilesToRemoteUrl(url: "http://" + selectedDevice._ipAddress + "/cgi-bin/astfwup.cgi", file: FirmwareFile);
            }
            catch (IOException ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }


        /// <summary>引数ファイルのアップロード。</summary>
        /// <param name="url">送信先のURL。</param>
        /// <param name="file">送信するファイル。</param>
        /// <returns>字列変換した HTTP レスポンス。</returns>
        private static string UploadFilesToRemoteUrl(string url, string file, NameValueCollection formFields = null)
        {
            // The boundary is built from the current tick count in hex, so each request gets a
            // different separator.
            string boundary = "----------------------------" + System.DateTime.Now.Ticks.ToString("x");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";
            request.KeepAlive = true;

            // The whole body is built in memory first, so its exact length is known and can be set
            // as ContentLength before sending.
            Stream memStream = new MemoryStream();

            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endBoundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--");

            string formdataTemplate = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";

            // Optional form fields are written before the file part, each starting with its own
            // boundary. This caller passes none.
            if (formFields != null)
            {
                foreach (string key in formFields.Keys)
                {
                    string formitem = string.Format(formdataTemplate, key, formFields[key]);
                    byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                    memStream.Write(formitembytes, 0, formitembytes.Length);
                }
            }

            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/x-compressed\r\n\r\n";

            memStream.Write(boundarybytes, 0, boundarybytes.Length);

            int fileLength = file.Length;
            // Takes the text after the last backslash. For example, "C:\fw\image.bin" gives index
            // 5 + 1 = 6 and length 15 − 6 = 9, which is "image.bin". A path without a backslash
            // gives index −1 + 1 = 0, so the whole string is used.
            int fileNameIndex = file.LastIndexOf(value: "\\") + 1;
            int fileNameLen = fileLength - fileNameIndex;
            string fileName = file.Substring(fileNameIndex, fileNameLen);
            // The file is sent under the form field name "fwfile".
            string header = string.Format(headerTemplate, "fwfile", fileName);

            byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);

            memStream.Write(headerbytes, 0, headerbytes.Length);

            using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                byte[] buffer = new byte[1024];

                int bytesRead = 0;

                // The file is copied in chunks of 1024 bytes until Read returns 0. Only bytesRead
                // bytes are written, so a short final chunk is copied correctly.
                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    memStream.Write(buffer, 0, bytesRead);
                }
            }

            memStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
            // ContentLength must be set before GetRequestStream is called.
            request.ContentLength = memStream.Length;

            try
            {
                #region ログ
                System.Console.WriteLine("Web Start");
                #endregion

                using (Stream requestStream = request.GetRequestStream())
                {
                    memStream.Position = 0;
                    byte[] tempBuffer = new byte[memStream.Length];
                    // The buffered body is rewound and copied into one array, then written to the
                    // request in a single call.
                    memStream.Read(tempBuffer, 0, tempBuffer.Length);
                    memStream.Close();
                    requestStream.Write(tempBuffer, 0, tempBuffer.Length);
                }

                using (WebResponse response = request.GetResponse())
                {
                    Stream stream2 = response.GetResponseStream();
                    StreamReader reader2 = new StreamReader(stream2);

                    // Returns the device's response text. The thread method calls this but does
                    // not use the result.
                    return reader2.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                #region ログ
                System.Console.WriteLine("WebException");
                System.Console.WriteLine(ex.ToString());
                #endregion
                // When the request fails with a WebException, an empty string is returned in place
                // of the response.
                return "";
            }
        }

    }
}
