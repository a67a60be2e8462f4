// Job 30 (072 part): lists inside localized text. A request line "Bring {items} to the shop." whose local variable
// joins the localized names of the wanted items with its separator.
using System.IO;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class DeliveryListsJob
    {
        public static LocalizedString Setup(string separator)
        {
            Boot.Start(null, null);
            var strings = LocalizationSettings.StringDatabase;
            strings.AddEntry("Delivery", "Request", "Bring {items} to the shop.").IsSmart = true;
            strings.AddEntry("Item", "Apple_Name", "an apple");
            strings.AddEntry("Item", "Gem_Name", "a gem");
            var list = new LocalizedStringsWithSeparator();
            Rows.Set(list, "_localizedStrings", new[] { new LocalizedString("Item", "Apple_Name"), new LocalizedString("Item", "Gem_Name") });
            Rows.Set(list, "_separator", separator);
            var request = new LocalizedString("Delivery", "Request");
            request.Add("items", list);
            return request;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            output.WriteLine(Setup(" and ").GetLocalizedString());
            return 0;
        }
    }
}
