// Generated potion-delivery quests. A giver's generator makes one quest per slot of its group, each
// with delivery data of the group's theme and difficulty and a request list drawn from the potions that meet the data's
// conditions; once the player accepts as many as the group allows, the group's other quests are withheld (Disabled),
// and taking the quest back offers them again.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Core.Delivery;
using TalviNex.Core.Delivery.Potion;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a potion-delivery setup for one giver and prints its generated quests through
    /// generate, accept, retrieve and destroy.
    /// </summary>
    public static class PotionQuestsJob
    {
        /// <summary>The giver Diane with her generator (a group "Daily" of two slots, two accepted at most) and the potions.</summary>
        public static (QuestGiver, DeliveryQuestGenerator) Setup()
        {
            // The condition sets start empty and are filled after the potions exist.
            var data = Rows.Asset<PotionDeliveryData>("GreenPotions", "Key", "GreenPotions", "_levelThemeType", LevelThemeType.GreenForest,
                "_difficulty", PotionDeliveryDifficulty.Easy, "_offeringItemSelectConditionSets", new OfferingItemSelectConditionSet[0]);
            // Unregistering first lets a repeated setup replace the asset under the same path.
            Resources.Unregister("PotionDeliveryData/GreenPotions");
            Resources.Register("PotionDeliveryData/GreenPotions", data);
            GlobalVariablesJob.Setup();
            // Global variable 2 is set after GlobalVariablesJob's setup; the group below gives 2
            // as its _maxAcceptedQuestCountId.
            GlobalVariable.Set(2, 1);
            // A fixed seed makes the random draws repeat from run to run.
            Random.InitState(3);
            var potions = ItemCategory.Create("Potion");
            // With the green-forest, value-above-20 conditions below, only HealPotion (30) and
            // SpeedPotion (60) qualify. NightPotion fails the theme and CheapPotion (5) the value.
            foreach (var (name, theme, value) in new[] { ("HealPotion", LevelThemeType.GreenForest, 30), ("SpeedPotion", LevelThemeType.GreenForest, 60),
                ("NightPotion", LevelThemeType.RainbowForest, 50), ("CheapPotion", LevelThemeType.GreenForest, 5) })
            {
                var potion = ItemDefinition.Create(name, potions);
                potion.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", theme));
                potion.Attributes.SetAttribute(new Attribute<int>("ItemValue", value));
                InventorySystemManager.RegisterItemDefinition(potion);
            }
            // Two condition sets with the same filter, asking for 2 and 1 items.
            Rows.Set(data, "_offeringItemSelectConditionSets", new[] {
                new OfferingItemSelectConditionSet { TargetTheme = LevelThemeType.GreenForest, ItemCategories = new[] { potions }, ValueCondition = new ItemValueCondition { Condition = ItemValueCondition.CompareCondition.Above, TargetValue = 20 }, Amount = 2 },
                new OfferingItemSelectConditionSet { TargetTheme = LevelThemeType.GreenForest, ItemCategories = new[] { potions }, ValueCondition = new ItemValueCondition { Condition = ItemValueCondition.CompareCondition.Above, TargetValue = 20 }, Amount = 1 } });

            // The journal id "Player" matches the quester id used when accepting.
            new GameObject("Journal").AddComponent<QuestJournal>().id = new StringField("Player");
            var template = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            template.isProcedurallyGenerated = true;
            template.group.value = "<color=#40a040>Potion Deliveries</color>";
            // The choice offers a single theme and difficulty, the same pair as the GreenPotions
            // data.
            var choice = new UniformChoice();
            Rows.Set(choice, "_themes", LevelThemeType.GreenForest);
            Rows.Set(choice, "_difficulties", PotionDeliveryDifficulty.Easy);
            // One slot object is listed twice, so the group has two quest slots that share a
            // template.
            var slot = Rows.Make<PotionDeliveryQuest>("_questTemplate", template, "_deliveryDataChoiceLogic", choice);
            var diane = new GameObject("Diane");
            // The giver stays inactive while its giver and generator are set up.
            diane.SetActive(false);
            diane.AddComponent<QuestGiver>().id = new StringField("Diane");
            var generator = diane.AddComponent<DeliveryQuestGenerator>();
            Rows.Set(generator, "_questGroups", new List<DeliveryQuestGroup> { Rows.Make<DeliveryQuestGroup>("_tag", "Daily", "_maxAcceptedQuestCountId", 2, "_quests", new[] { slot, slot }) });
            diane.SetActive(true);
            return (diane.GetComponent<QuestGiver>(), generator);
        }

        public static List<string> Run()
        {
            var (giver, generator) = Setup();
            var lines = new List<string>();
            // Lists each quest's id, state and request list, counting only the SlotItemAmount
            // entries.
            string Offered() => string.Join("; ", giver.questList.Select(q => $"{q.id.value} {q.GetState()}: " +
                string.Join(", ", DeliveryQuestUtility.GetPotionDeliveryQuestDataContainer(q).OfferingList.OfType<SlotItemAmount>().Select(o => $"{o.ItemDefinition.name} x{o.Amount}"))));
            generator.GenerateAll();
            lines.Add($"generated for Diane: {Offered()}");
            // Generating a second time shows how many quests the giver then holds.
            generator.GenerateAll();
            lines.Add($"generated again: {giver.questList.Count} quests");
            var accepted = giver.GiveQuestToQuester(giver.questList[0], "Player");
            lines.Add($"accepted {accepted.id.value}: can accept another {generator.CanAcceptQuest("Daily")}; still offered {Offered()}");
            // Retrieving the accepted quest lets the group's acceptance and offers be checked
            // again.
            generator.RetrieveQuest(accepted);
            lines.Add($"taken back: can accept {generator.CanAcceptQuest("Daily")}; offered {Offered()}");
            generator.DestroyAll();
            lines.Add($"destroyed: {giver.questList.Count} quests");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
