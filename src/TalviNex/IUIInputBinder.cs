using System;

namespace TalviNex
{
    /// <summary>
    /// 네비게이션 방식의 UI는 이 인터페이스를 구현해서 <see cref="UIInputHandler"/>에 등록합니다.
    /// </summary>
    public interface IUIInputBinder
    {
        /// <summary>
        /// Both are settable, so callbacks are assigned from outside the binder.
        /// </summary>
        Action CancelInput { get; set; }
        Action StartInput { get; set; }
    }
}
