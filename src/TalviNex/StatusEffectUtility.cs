/*
 * Static entry points for applying and releasing status effects on a GameObject, by definition or
 * by name. Each call first finds the StatusEffectHandler through the subject's nearest
 * ObjectParent, so a child part resolves to the handler of the whole object. A null subject logs a
 * warning, and a subject with no handler does nothing. The file also declares interfaces for
 * targets that take effect modifiers, for the modifiers themselves, and for watchers told when
 * such targets are added or removed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public static class StatusEffectUtility
    {
        /// <summary>
        /// A null duration or usageCount is passed on unchanged to the handler, together with any
        /// extra args.
        /// </summary>
        public static void Apply(GameObject subject, string definitionName, StatusEffect.GiverType typeOfGiver, 
            object objectOfGiver, float? duration, int? usageCount, params object[] args)
        {
            if(subject == null)
            {
                Debug.LogWarning($"[상태효과] <{definitionName}>을 부여하려는 대상이 null입니다.");
                return;
            }

            var statusEffectHandler = GetStatusEffectHandler(subject);
            if (statusEffectHandler)
            {
                statusEffectHandler.Apply(definitionName, typeOfGiver, objectOfGiver, duration, usageCount, args);
            }            
        }
        /// <summary>
        /// Forwards only the definition's Name, so the handler finds the definition again by name;
        /// a null definition throws here instead of logging.
        /// </summary>
        public static void Apply(GameObject subject, StatusEffectDefinition definition, StatusEffect.GiverType typeOfGiver,
            object objectOfGiver, float? duration, int? usageCount, params object[] args)
        {
            Apply(subject, definition.Name, typeOfGiver,
                objectOfGiver, duration, usageCount, args);
        }

        public static void Release(GameObject subject, string definitionName)
        {
            if (subject == null)
            {
                Debug.LogWarning($"[상태효과] <{definitionName}>을 해제하려는 대상이 null입니다.");
                return;
            }

            var statusEffectHandler = GetStatusEffectHandler(subject);
            if (statusEffectHandler)
            {
                statusEffectHandler.Release(definitionName);
            }
        }

        public static void Release(GameObject subject, StatusEffectDefinition definition)
        {
            Release(subject, definition.Name);
        }

        /// <summary>
        /// Searches upward from the subject for an ObjectParent, then downward from that parent for
        /// the first StatusEffectHandler, so the handler can sit on a different child than the
        /// subject. Returns null when no ObjectParent is found. Unlike Apply and Release, this
        /// method does not check subject for null.
        /// </summary>
        public static StatusEffectHandler GetStatusEffectHandler(this GameObject subject)
        {
            var parent = subject.GetComponentInParent<ObjectParent>();
            if(parent != null) 
            {
                return parent.GetComponentInChildren<StatusEffectHandler>();
            }

            return null;
        }
    }

    public interface IStatusEffectAppliable
    {
        public void RegisterModifier(IStatusEffectAppliableModifier modifier, Func<bool> predicateExpireMethod);
        public void UnregisterModifier(IStatusEffectAppliableModifier modifier);
    }

    /// <summary>
    /// Modifiers must be disposable and report IsDisposed, besides giving a priority and a test for
    /// which appliables they affect.
    /// </summary>
    public interface IStatusEffectAppliableModifier : IDisposable
    {
        /// <summary>
        /// 우선 순위
        /// </summary>
        /// <remarks>
        /// 숫자가 낮을수록 먼저 평가됩니다.
        /// </remarks>
        public int Priority { get; }
        public bool IsDisposed { get; }

        /// <summary>
        /// 적용할 대상인지 확인하는 함수
        /// </summary>
        public bool PredicateApplyTarget(IStatusEffectAppliable appliable);
    }

    /// <summary>
    /// Deriving from IEventSystemHandler lets watchers be reached through Unity's ExecuteEvents
    /// messaging.
    /// </summary>
    public interface IStatusEffectAppliableWatcher : IEventSystemHandler
    {
        void OnAppliableAdded(IStatusEffectAppliable sender);
        void OnAppliableRemoved(IStatusEffectAppliable sender);
    }
}
