using System;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Core.ContentDatabase.Localization
{
    public static class LocalizedStringExtensions
    {
        /// <summary>
        /// <see cref="LocalizedString.GetLocalizedString(object[])"/>
        /// 이 메서드를 사용하면, <see cref="GetLocalizedString"/> 을 호출함에 있어서
        /// 문제가 생길 수 있는 변수들 (스트링 테이블 존재 여부나, smart string 등)이 있어도 게임이 터지지 않습니다.
        /// 빈 문자열을 반환하거나, 오류 문자열을 반환합니다.
        /// <br/>
        /// <paramref name="self"/> 변수가 <b>있기만 하면 사실 크게 상관 없게</b> 만들어진 함수이니 미리 null 체크를 하고 넘겨줘도 괜찮습니다.
        /// </summary>
        public static string GetLocalizedStringSafe(this LocalizedString self, params object[] arguments)
        {
            // A null or empty reference gives an empty string instead of failing.
            if (self?.IsEmpty ?? true)
            {
                return string.Empty;
            }

            string result;
            try
            {
                // Any exception, for example a missing table or a bad smart string, is logged and
                // turned into "ERR : " plus the reference, so callers always get a string.
                result = self.GetLocalizedString(arguments);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                result = $"ERR : {self}";
            }

            return result;
        }


        public static string GetLocalizedStringSafe(this LocalizedString self)
        {
            // Uses the reference's own Arguments. A null self passes null and ends up in the
            // empty-string branch.
            return self.GetLocalizedStringSafe(self?.Arguments);
        }
    }
}
