/*
 * Declares what a brewing-flow handler must expose: scene objects, animators, UI views, input
 * actions and callbacks. Members are grouped by prefix (FireControl_, Ladle_, IngredientSelect_,
 * KeyGuide_), and the shared score, progress, water and animation-event members carry no prefix.
 */
using Opsive.UltimateInventorySystem.Core;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Brewing.Views;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.NewBrewing
{
	public interface IBrewingFlowHandlerScheme
    {
		/// <summary>
		/// The lowercase name matches Component.transform, so a MonoBehaviour implementer satisfies
		/// this with its inherited property.
		/// </summary>
		Transform transform { get; }
		Animator Animator { get; }
		BrewingLifeUIView LifeUIView { get; }
		GameObject ProgressGaugeUIView { get; }
		/// <summary>
		/// Being a HashSet, adding the same ingredient definition twice keeps one entry.
		/// </summary>
		HashSet<ItemDefinition> SelectedIngredients { get; }

		void SetFlipWaterSpriteRenderer(bool flip);

		void OnScoreChanged(int score);

		void OnProgressChanged(float progress);

		void PrepareAnimationEventReceive();

		/// <summary>
		/// Takes a message string and returns a bool, so callers can poll for a named event.
		/// </summary>
		bool IsAnimationEventReceived(string message);

		void SetInvincibleMode(bool on);

		void InvokeEvent_OnLadleStirring();

		void InvokeEvent_OnLadleButtonMashing();

		InputAction FireControl_InputAction { get; }

		Image FireControl_GaugeUIView { get; }

		TextMeshProUGUI[] FireControl_SectionNumberLabels { get; }

		/// <summary>
		/// The only settable member here, so a flow can replace the whole list, while the label
		/// array stays get-only.
		/// </summary>
		List<int> FireControl_SectionNumberValues { get; set; }

		Image FireControl_CursorUIView { get; }

		void FireControl_SetSmokeParticle(bool play);

		void FireControl_ClearSmokeParticle();

		InputAction Ladle_InputAction { get; }

		GameObject Ladle_PhaseIcon { get; }

		ButtonMashingController Ladle_ButtonMashing { get; }

		ButtonMashingValueController Ladle_ButtonMashingValue { get; }

		Transform Ladle_LadleBodyTransform { get; }

		GameObject Ladle_LadleFXGameObject { get; }

		Animator Ladle_LadleInterrupterAnimator { get; }

		SpriteRenderer Ladle_InterrupterSpriteRenderer { get; }

		GameObject Ladle_StopStirringIcon { get; }

		GaugeUIView Ladle_StopStirringGaugeUIView { get; }

		void Ladle_SetLadleGuideImageVisibility(bool visible);

		void Ladle_SetInterrupterBodyImageVisibility(bool visible);

		BrewingIngredientFX IngredientSelect_IngredientFXPrefab { get; }

		InputAction IngredientSelect_InventoryMoveAction { get; }

		/// <summary>
		/// The false default for immediately is applied at the call site, which takes it from the
		/// declaration on the interface type.
		/// </summary>
		void SetWaterHue(float hue, bool immediately = false);

		GameObject KeyGuide_FireControl { get; }

		GameObject KeyGuide_LadleStir { get; }

		GameObject KeyGuide_IngredientSelect { get; }

		void HideAllKeyGuides();



	}
}
