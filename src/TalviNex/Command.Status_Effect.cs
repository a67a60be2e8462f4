/*
 * Console commands that apply a status effect to the player under the Other, Potion or Food giver
 * type, or release one effect by name or all of them through the player's handler. The potion
 * command resolves an item definition by name and takes the effect name from the first
 * status-giving effect in its "DrinkEffectSet" attribute, passing the item along as the source.
 */
using System;
using System.Linq;
using QFSW.QC;
using static TalviNex.StatusEffect;
using UnityEngine;

namespace TalviNex
{
	public static partial class SystemCommands
	{
		[Command]
		private static void ApplyOthersStatusEffect(string statusEffectName)
		{
			StatusEffectUtility.Apply(PlayerCharacterFinder.GameObject, statusEffectName,
				StatusEffect.GiverType.Other, null, null, null);
		}

		[Command]
		private static void ApplyPotionStatusEffect(string potionItemName)
		{
			GameObject gameObject = PlayerCharacterFinder.GameObject;
			Opsive.UltimateInventorySystem.Core.ItemDefinition potionItem =
				Opsive.UltimateInventorySystem.Core.InventorySystemManager
					.GetItemDefinition(potionItemName);
			// An unknown item name logs a warning and stops before any attribute is read.
			if (!potionItem)
			{
				UnityEngine.Debug.LogWarning($"{potionItemName}은 존재하지 않는 물약입니다.");
				return;
			}

			// Only the first StatusEffectGiveEffect in the set is used; when none exists the cast
			// result is null.
			var statusEffectGiveEffect =
				potionItem.GetAttribute<Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<PotionEffectSet>>(
						"DrinkEffectSet", true).GetValue().PotionEffects
					.FirstOrDefault(effect =>
						effect is StatusEffectGiveEffect) as StatusEffectGiveEffect;
			var statusEffectName = statusEffectGiveEffect.Definition.Name;
			StatusEffectUtility.Apply(gameObject, statusEffectName,
				StatusEffect.GiverType.Potion, potionItem, null, null);
		}

		[Command]
		private static void ApplyFoodStatusEffect(string statusEffectName)
		{
			StatusEffectUtility.Apply(PlayerCharacterFinder.GameObject, statusEffectName,
				StatusEffect.GiverType.Food, null, null, null);
		}

		[Command]
		private static void ReleaseStatusEffect(string statusEffectName)
		{
			StatusEffectUtility.Release(PlayerCharacterFinder.GameObject, statusEffectName);
		}

		[Command]
		private static void ReleaseStatusEffectAll()
		{
			// Unlike ReleaseStatusEffect, this releases every effect on the player's handler
			// rather than one by name.
			StatusEffectUtility.GetStatusEffectHandler(PlayerCharacterFinder.GameObject).ReleaseAll();
		}
	}
}
