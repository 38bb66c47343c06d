namespace Valtero.DeviceControl
{
    /// <summary>動作設定種別列挙オブジェクト</summary>
    public enum OperationType
    {
        /// <summary>端末個別</summary>
        DEVICE,

        /// <summary>生徒グループ</summary>
        STUDENT_GROUP,

        /// <summary>他教室生徒</summary>
        OTHER_CLASSROOMS,

        /// <summary>全端末</summary>
        ALL
    };
}
