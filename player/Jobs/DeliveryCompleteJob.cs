// Confirm a finished delivery. The popup names the client and lists the rewards; only once it has
// completely closed are the rewards paid and the order (its stash) closed, then the caller's callback runs.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup builds the client, its order and the money currency; Run and State read them.
    /// </summary>
    public static class DeliveryCompleteJob
    {
        public static DeliveryClient Baker;
        public static NormalDeliveryData Order;
        public static Currency Money;

        /// <summary>
        /// Makes a named child whose LocalizeStringEvent writes each resolved string into a
        /// TextMeshProUGUI on the same object through a persistent listener.
        /// </summary>
        static LocalizeStringEvent Text(GameObject parent, string name)
        {
            var go = UIJobs.Child(parent, name);
            var text = go.AddComponent<LocalizeStringEvent>();
            text.OnUpdateString.AddPersistentListener(go.AddComponent<TextMeshProUGUI>(), "text");
            return text;
        }

        /// <summary>The delivery-complete popup's default prefab (and the popup canvas), with its texts.</summary>
        public static void Popup()
        {
            // Registers the client's name, a reward template with two placeholders, and the coin
            // name in the tables the popup reads.
            foreach (var (table, key, text) in new[] { ("UI", "Baker", "Baker Bertha"), ("UI", "Reward", "{0} x{1}"), ("Common", "NormalCoin", "Coins") })
                LocalizationSettings.RegisterString(table, key, text);
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/DeliveryCompletePopup", go =>
            {
                var ok = UIJobs.Child(go, "OK").AddComponent<SelectableUiElement>();
                var rewards = UIJobs.Child(go, "Rewards");
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                // Client, button, first selection and reward view are all wired into the popup.
                // Both close events start as empty UnityEvents.
                UIJobs.Add<DeliveryCompletePopup>(go, "_id", "DeliveryCompletePopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_clientName", Text(go, "Client"), "_button", ok, "_firstSelection", ok,
                    "_rewardView", UIJobs.Add<DeliveryRewardView>(rewards, "_listText", rewards.AddComponent<TextMeshProUGUI>(), "_rewardTemplate", new LocalizedString("UI", "Reward")));
            });
        }

        public static void Setup()
        {
            Popup();
            // The "Village" scene holds only a selectable "Counter", which becomes the selection
            // before the popup opens.
            Boot.Start("Village", _ => new GameObject("Counter").AddComponent<SelectableUiElement>());
            Resources.Unregister("StaticVariables");
            // Replaces the "StaticVariables" resource with a new instance of the game's type,
            // looked up by name.
            Resources.Register("StaticVariables", ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset")));
            UIJobs.InputMaps("Gameplay", "UI");
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Counter"));
            TalviNex.Player.Setup.Notifications();
            // The coin currency must be registered before the reward and InventoryUtility can use
            // it.
            Money = Currency.Create(InventoryUtility.CURRENCY_NAME_MONEY);
            InventorySystemManager.RegisterCurrency(Money);

            // The witch object gets its inventory, currency owner and identifier while inactive,
            // so they wake together when it is activated.
            var witch = new GameObject("Witch");
            witch.SetActive(false);
            witch.AddComponent<Inventory>();
            witch.AddComponent<CurrencyOwner>();
            witch.AddComponent<InventoryIdentifier>();
            witch.SetActive(true);

            var baker = new GameObject("Baker");
            baker.SetActive(false);
            baker.AddComponent<Inventory>();
            // The client does not use the saver. Its key and localized name are set through the
            // properties' backing fields.
            Baker = UIJobs.Add<DeliveryClient>(baker, "_useSaver", false, "<Key>k__BackingField", "Baker", "<ClientName>k__BackingField", new LocalizedString("UI", "Baker"));
            baker.SetActive(true);
            // The order asks for no items and rewards 120 coins.
            Order = Rows.Asset<NormalDeliveryData>("BreadOrder", "<Key>k__BackingField", "BreadOrder", "_offeringList", new ISlotItem[0],
                "_rewardList", new IDeliveryReward[] { new RewardCurrencyAmount { CurrencyAmount = new CurrencyAmount(Money, 120) } });
            Baker.RegisterDelivery(Order);
        }

        /// <summary>
        /// Reports whether the order is still registered with the baker and how many coins the
        /// witch holds.
        /// </summary>
        static string State() => $"order open {Baker.IsDeliveryRegistered(Order)}, the witch has {InventoryUtility.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY)} coins";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("before: " + State());
            var called = "";
            // The callback records State when it runs. If it never runs, Run prints an empty line.
            DeliveryCompletePopup.Show(true, Baker, Order, () => called = "callback after: " + State());
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"shown: {string.Join(" | ", Program.ScreenTexts())}; {State()}");
            // Submit goes to whatever is selected at that moment; once the popup is shown that
            // should be its OK button.
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine(called);
            return 0;
        }
    }
}
