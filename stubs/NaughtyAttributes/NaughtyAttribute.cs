// Stand-in for NaughtyAttributes (NaughtyAttributes): inspector attributes, kept as plain data; this file holds the whole family and its enums.
using System;
using UnityEngine;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public abstract class NaughtyAttribute : PropertyAttribute { }

    public enum EInfoBoxType { Normal, Warning, Error }
    public enum EButtonEnableMode { Always, Editor, Playmode }
    public enum EColor { Clear, White, Black, Gray, Red, Pink, Orange, Yellow, Green, Blue, Indigo, Violet }
    public enum EConditionOperator { And, Or }

    public class AllowNestingAttribute : NaughtyAttribute { }
    public class ReadOnlyAttribute : NaughtyAttribute { }
    public class EnumFlagsAttribute : NaughtyAttribute { }
    public class ShowNonSerializedFieldAttribute : NaughtyAttribute { }
    public class ShowNativePropertyAttribute : NaughtyAttribute { }
    public class TagAttribute : NaughtyAttribute { }
    public class ExpandableAttribute : NaughtyAttribute { }
    public class LayerAttribute : NaughtyAttribute { }

    public class LabelAttribute : NaughtyAttribute
    {
        public string Label { get; }
        public LabelAttribute(string label) { Label = label; }
    }
    public class FoldoutAttribute : NaughtyAttribute
    {
        public string Name { get; }
        public FoldoutAttribute(string name) { Name = name; }
    }
    public class BoxGroupAttribute : NaughtyAttribute
    {
        public string Name { get; }
        public BoxGroupAttribute(string name = "") { Name = name; }
    }
    public class InfoBoxAttribute : NaughtyAttribute
    {
        public string Text { get; }
        public EInfoBoxType Type { get; }
        public InfoBoxAttribute(string text, EInfoBoxType type = EInfoBoxType.Normal) { Text = text; Type = type; }
    }
    public class ButtonAttribute : NaughtyAttribute
    {
        public string Text { get; }
        public EButtonEnableMode SelectedEnableMode { get; }
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always) { Text = text; SelectedEnableMode = enabledMode; }
    }
    public class RequiredAttribute : NaughtyAttribute
    {
        public string Message { get; }
        public RequiredAttribute(string message = null) { Message = message; }
    }
    public class AnimatorParamAttribute : NaughtyAttribute
    {
        public string AnimatorName { get; }
        public AnimatorControllerParameterType? AnimatorParamType { get; }
        public AnimatorParamAttribute(string animatorName) { AnimatorName = animatorName; }
        public AnimatorParamAttribute(string animatorName, AnimatorControllerParameterType animatorParamType) { AnimatorName = animatorName; AnimatorParamType = animatorParamType; }
    }
    public class MinValueAttribute : NaughtyAttribute
    {
        public float MinValue { get; }
        public MinValueAttribute(float minValue) { MinValue = minValue; }
        public MinValueAttribute(int minValue) { MinValue = minValue; }
    }
    public class MaxValueAttribute : NaughtyAttribute
    {
        public float MaxValue { get; }
        public MaxValueAttribute(float maxValue) { MaxValue = maxValue; }
        public MaxValueAttribute(int maxValue) { MaxValue = maxValue; }
    }
    public class HorizontalLineAttribute : NaughtyAttribute
    {
        public float Height { get; }
        public EColor Color { get; }
        public HorizontalLineAttribute(float height = 2, EColor color = EColor.Gray) { Height = height; Color = color; }
    }
    public class OnValueChangedAttribute : NaughtyAttribute
    {
        public string CallbackName { get; }
        public OnValueChangedAttribute(string callbackName) { CallbackName = callbackName; }
    }
    public class ValidateInputAttribute : NaughtyAttribute
    {
        public string CallbackName { get; }
        public string Message { get; }
        public ValidateInputAttribute(string callbackName, string message = null) { CallbackName = callbackName; Message = message; }
    }
    public class ShowAssetPreviewAttribute : NaughtyAttribute
    {
        public int Width { get; }
        public int Height { get; }
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { Width = width; Height = height; }
    }

    public class InlineButtonAttribute : NaughtyAttribute
    {
        public string Text { get; }
        public string MethodName { get; }
        public float Width { get; }
        public InlineButtonAttribute(string text, string methodName, float width = 0) { Text = text; MethodName = methodName; Width = width; }
    }

    public abstract class ConditionAttribute : NaughtyAttribute
    {
        public string[] Conditions { get; }
        public EConditionOperator ConditionOperator { get; }
        public string Enum { get; }
        public object EnumValue { get; }
        protected ConditionAttribute(string condition) { Conditions = new[] { condition }; }
        protected ConditionAttribute(EConditionOperator conditionOperator, string[] conditions) { ConditionOperator = conditionOperator; Conditions = conditions; }
        protected ConditionAttribute(string enumName, object enumValue) { Enum = enumName; EnumValue = enumValue; Conditions = new[] { enumName }; }
    }

    public class ShowIfAttribute : ConditionAttribute
    {
        public ShowIfAttribute(string condition) : base(condition) { }
        public ShowIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { }
        public ShowIfAttribute(string enumName, object enumValue) : base(enumName, enumValue) { }
    }

    /// <summary>
    /// In this stub HideIf carries nothing that sets it apart from ShowIf, whereas in
    /// NaughtyAttributes it is marked as the inverted condition.
    /// </summary>
    public class HideIfAttribute : ConditionAttribute
    {
        public HideIfAttribute(string condition) : base(condition) { }
        public HideIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { }
        public HideIfAttribute(string enumName, object enumValue) : base(enumName, enumValue) { }
    }

    public class EnableIfAttribute : ConditionAttribute
    {
        public EnableIfAttribute(string condition) : base(condition) { }
        public EnableIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { }
        public EnableIfAttribute(string enumName, object enumValue) : base(enumName, enumValue) { }
    }

    /// <summary>
    /// As with HideIf, this stub gives DisableIf no inverted mark, unlike NaughtyAttributes, so it
    /// holds the same data as EnableIf.
    /// </summary>
    public class DisableIfAttribute : ConditionAttribute
    {
        public DisableIfAttribute(string condition) : base(condition) { }
        public DisableIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { }
        public DisableIfAttribute(string enumName, object enumValue) : base(enumName, enumValue) { }
    }
}
