/*
 * Static defaults shared across the program: a base folder path and the last-octet ranges scanned
 * for input and output devices.
 */
namespace Valtero.Common
{
    class DefaultInformation
    {
        public static string _iniPath = @"C:\SyleLix\S600-OP\";

        // IPアドレス検索範囲
        // 入力側機器を検索する際に対象とするIPアドレスの末尾
        public static int _minInputIpNumber = 10;    //検索対象の開始
        /// <summary>
        /// The input range 10–49 and the output range 50–254 do not overlap.
        /// </summary>
        public static int _maxInputIpNumber = 49;    //検索対象の終了

        // 出力側機器を検索する際に対象とするIPアドレスの末尾
        public static int _minOutputIpNumber = 50;   //検索対象の開始
        public static int _maxOutputIpNumber = 254;  //検索対象の終了
    }
}
