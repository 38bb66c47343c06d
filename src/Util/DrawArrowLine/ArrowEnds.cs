using System;

namespace Valtero.Util.DrawArrowLine
{
    /// <summary>矢印の位置を決める汎用列挙クラス</summary>
    [Flags]
    public enum ArrowEnds
    {
        /// <summary>矢印を描かない</summary>
        None = 0,

        /// <summary>矢印を開始点に設定</summary>
        Start = 1,

        /// <summary>終了点に矢印を設定を書く</summary>
        End = 2,

        /// <summary>開始位置も終了位置にも描く</summary>
        Both = Start | End
    }
}
