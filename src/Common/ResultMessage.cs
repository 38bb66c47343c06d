/*
 * Shows the result of an EDID setting as a message box. The box names the device that sent the
 * result and reports success or failure.
 */
using Valtero.DeviceControl;
using Valtero.Util;

namespace Valtero.Common
{
    /// <summary>処理結果のポップアップ画面表示処理</summary>
    class ResultMessage
    {

        /// <summary>EDIDデータ指定結果表示</summary>
        /// <param name="data">画面表示データ</param>
        public void SetEdidResult(ConvertReceiveData data)
        {
            VbUtil vbUtil = new VbUtil();
            // The comparison ignores case, so "Success" and "SUCCESS" also count as success. Any
            // other text is reported as a failure.
            if (data._data.ToLower() == "success")
            {
                vbUtil.ShowMessageBoxOk(data._sender + Valtero.Properties.Resources.Edid_Success, Valtero.Properties.Resources.Edid_MessageTitle);
            }
            else
            {
                vbUtil.ShowMessageBoxOk(data._sender + Valtero.Properties.Resources.Edid_Fail, Valtero.Properties.Resources.Edid_MessageTitle);
            }
        }
    }
}
