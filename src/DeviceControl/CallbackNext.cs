namespace Valtero.DeviceControl
{
    /// <summary>次の処理を呼び出すための委任デリゲート</summary>
    /// <param name="t">返還受信データ。</param>
    public delegate void CallbackNext(ConvertReceiveData t);
}
