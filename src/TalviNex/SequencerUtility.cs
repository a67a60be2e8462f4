using System;
using System.Globalization;
using PixelCrushers.DialogueSystem;

namespace TalviNex
{
    /// <summary>
    /// 시퀀서 데이터 가공, 파싱에 활용되는 유틸리티 클래스입니다.
    /// </summary>
    public static class SequencerUtility
    {
        //---------------------------------------------------------------------------------------
        // 상수
        //---------------------------------------------------------------------------------------
        private const string _luaCodeIdentifierPrefix = "$"; // 들어온 파라미터 코드가 Lua 코드임을 의미하는 짧은 코드

        //---------------------------------------------------------------------------------------
        // 메서드
        //---------------------------------------------------------------------------------------
        /// <summary>
        /// 시퀀서 파라미터 코드를 원하는 타입으로 파싱합니다.
        /// 현재 시퀀서의 파라미터 코드에 Lua 코드를 지원하지 않기 때문에
        /// 큰 따옴표('') 안에 $를 붙여 표현식을 제공하는 방식으로 Lua 코드를 지원합니다. 
        /// (ex '$DES_func()', '$quest.value * 5')
        /// </summary>
        /// <param name="code">입력 코드</param>
        /// <param name="defaultValue">파싱에 실패했을 때 반환할 값입니다.</param>
        /// <typeparam name="T">파싱할 타입입니다. 원시 타입만 지원합니다.</typeparam>
        /// <returns>파싱된 결과를 반환합니다.</returns>
        public static T ParseParameterForLuaCode<T>(string code, T defaultValue)  
        {
            // A missing parameter returns the default, so callers can pass GetParameter results
            // directly.
            if (code == null)
            {
                return defaultValue;
            }

            // 파라미터 파싱 옵션에 따라 Lua 코드가 들어올 수 있으므로 파싱하여
            // Lua 코드라면 직접 Lua 코드를 실행하고 결과물을 조회해준다.
            object processed = code;

            // Only a leading "$" triggers Lua. For example, "$quest.value * 5" runs "return
            // quest.value * 5".
            if (code.StartsWith(_luaCodeIdentifierPrefix))
            {
                code = code.Substring(1, code.Length - 1);

                // MEMO - Lua 스크립트의 반환값은 Lua 엔진 소속 Dynamic 타입으로 들어오므로 Value 프로퍼티로 결과물에 접근한다.
                // Dynamic 타입으로 결과물에 접근하지 않으면 Convert.ChangeType()에서
                // Lua 엔진의 Luanet.ExplicitConvertTo 메서드와 충돌이 발생한다.
                var luaValue = Lua.RunRaw($"return {code}");
                // A null Lua result means the expression gave nothing usable, so the default is
                // returned.
                if(luaValue == null)
                {
                    return defaultValue;
                }

                processed = luaValue.Value;
            }

            try
            {
                // Invariant culture keeps number parsing independent of the player's locale, so
                // "1.5" stays 1.5.
                return (T)Convert.ChangeType(processed, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }

            // Any conversion failure, such as "abc" to int, returns the default instead of
            // throwing.
            return defaultValue;
        }
    }
}
