using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace TalviNex.Core.ContentDatabase
{
    public static class IntrinsicValueEvaluator
    {
        private static IntrinsicValueDataTable _cachedDataTable = null;
        private static IntrinsicValueDataTable _dataTable
        {
            get
            {
                // Unity's overloaded == treats a destroyed table as null, so a destroyed cached
                // table is fetched again.
                if (_cachedDataTable == null)
                {
                    _cachedDataTable = ContentDatabaseHandler.GetTable<IntrinsicValueDataTable>();
                }

                return _cachedDataTable;
            }
        }

        /// <summary>
        /// Looks the key up directly in the table. Value stays -1 when the key is absent.
        /// </summary>
        public static bool TryGetIntrinsicValue(string key, out int value)
        {
            value = -1;
            
            if (!_dataTable.TryGetRecord(key, out var record))
            {
                return false;
            }

            value = record.Value;
            return true;
        }
        
        /// <summary>
        /// 런타임 아이템 고유값 획득을 위한 강결합 공용 인터페이스
        /// 추후 고유값 종류가 늘어나면 강결합의 정도를 낮추어야 할 수도 있음
        /// </summary>
        /// <param name="itemDefinition"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TryGetIntrinsicValue(ItemDefinition itemDefinition, out int value)
        {
            // The order matters: first the category gate, then the formula attribute, then the
            // table key. A formula that is set wins even if a key is also set, and a failed
            // formula does not fall back to the key.
            value = -1;
            
            // 아이템 정의가 주어졌을 때, Valuable 아이템 카테고리에 해당되지 않으면 고유값을 가질 수 없음
            if (!_dataTable.ValuableItemCategory.InherentlyContains(itemDefinition.Category))
            {
                return false;
            }
            
            // 아이템 정의가 IntrinsicValueFormula 어트리뷰트 값을 추출할 수 있고 그 값이 null이 아니라면 해당 어트리뷰트에 의한 고유값 계산을 수행함
            if (itemDefinition.TryGetAttributeValue<ItemIntrinsicValueFormula>(NAMEOF_INTRINSIC_VALUE_FORMULA_ATRRIBUTE, out var formula) && formula != null)
            {
                if (!formula.TryEvaluate(itemDefinition, out value))
                {
                    return false;
                }

                return true;
            }
            
            // 아이템 정의가 IntrinsicValueKey 어트리뷰트 값을 추출할 수 있고 그 값이 null 또는 공백이 아니라면 해당 키값에 의해 고유값 추출 시도
            if (itemDefinition.TryGetAttributeValue(NAMEOF_INTRINSIC_VALUE_KEY_ATRRIBUTE, out string key) && !string.IsNullOrWhiteSpace(key))
            {
                // Blank keys never reach the table lookup.
                if (!_dataTable.TryGetRecord(key, out var record))
                {
                    return false;
                }

                value = record.Value;
                return true;
            }
            
            // When neither attribute can be used, the item has no intrinsic value and value stays
            // -1.
            return false;
        }

        private const string NAMEOF_INTRINSIC_VALUE_FORMULA_ATRRIBUTE = "IntrinsicValueFormula";
        private const string NAMEOF_INTRINSIC_VALUE_KEY_ATRRIBUTE = "IntrinsicValueKey";
    }
    
    /// <summary>
    /// Base class for per-item formulas. Subclasses must override IsMatching and
    /// TryEvaluateInternal, because the base versions throw.
    /// </summary>
    public class ItemIntrinsicValueFormula : ScriptableObject
    {
        /// <summary>
        /// One cache is shared by every formula subclass and keyed only by item definition ID. If
        /// two formulas value the same ID, whichever result was cached first is returned.
        /// </summary>
        protected static Dictionary<uint, int> _cachedIntrinsicValueTable = new Dictionary<uint, int>();

        /// <summary>
        /// Runs at SubsystemRegistration, so values from a previous play session are dropped even
        /// when domain reload is off.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        public static void InitializeCache()
        {
            if (_cachedIntrinsicValueTable is null)
            {
                _cachedIntrinsicValueTable = new Dictionary<uint, int>();
            }
            _cachedIntrinsicValueTable.Clear();
        }
        
        /// <summary>
        /// 주어진 아이템 정의가 해당 고유값 계산 수식에 매칭되면 true를 반환하는 함수
        /// </summary>
        /// <param name="targetItemDefinition"></param>
        /// <returns>true=주어진 아이템 정의에 대해 해당 고유값 계산 수식을 적용시킬 수 있음, false=불가능함</returns>
        public virtual bool IsMatching(ItemDefinition targetItemDefinition)
        {
            throw new NotImplementedException($"{this.GetType().Name} 클래스는 {nameof(IsMatching)} 메소드의 재정의가 필요합니다.");
        }
        
        /// <summary>
        /// 해당 클래스 타입의 고유값 계산 알고리즘에 주어진 아이템 정의를 대입해 올바른 내부 상황 데이터가 주어진 경우 참을 반환하며 고유값을 올바른 출력값으로 갱신하는 함수
        /// </summary>
        /// <param name="targetItemDefinition"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryEvaluate(ItemDefinition targetItemDefinition, out int value)
        {
            value = 0;
            
            // Unity's bool conversion also rejects destroyed ItemDefinitions, not only null ones.
            if (!targetItemDefinition)
            {
                throw new ArgumentNullException(nameof(targetItemDefinition));
            }

            // Matching is checked before the cache, so a cached value is only returned for items
            // this formula accepts.
            if (!IsMatching(targetItemDefinition))
            {
                return false;
            }
            
            // 고유값 캐시 테이블이 이미 갱신되어 있으면 해당 캐시값 사용
            if (_cachedIntrinsicValueTable.TryGetValue(targetItemDefinition.ID, out value))
            {
                return true;
            }
            
            // 내부 구현 결과물을 지정된 키값과 함께 캐시에 저장함 (본 클래스 사용자단 TryEvaluateInternal 메소드에서 에러 로그 등으로 에디터 상에서 원인 파악 가능)
            if (!TryEvaluateInternal(targetItemDefinition, out value))
            {
                // Failed evaluations are not cached, so they are retried on every call.
                return false;
            }
                
            // Add is safe here because this line is only reached after a cache miss.
            _cachedIntrinsicValueTable.Add(targetItemDefinition.ID, value);
            return true;
        }
        
        /// <summary>
        /// 해당 클래스 타입의 고유값 계산 알고리즘에 주어진 아이템 정의를 대입해 올바른 내부 상황 데이터가 주어진 경우 참을 반환하는 함수
        /// </summary>
        /// <param name="targetItemDefinition"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual bool TryEvaluateInternal(ItemDefinition targetItemDefinition, out int value)
        {
            throw new NotImplementedException($"{this.GetType().Name} 클래스는 {nameof(TryEvaluateInternal)} 메소드의 재정의가 필요합니다.");
        }

    }
}
