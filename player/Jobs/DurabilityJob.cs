// Durability consumed and recovered (clamped to 0..max; running out latches "exhausted", sends
// "OnBroomstickDurabilityExhausted" once and ignores wear until a recovery), saved under its keys and the object's unique
// ID, and loaded back into the same object of the next session.
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Player
{
    public static class DurabilityJob
    {
        /// <summary>
        /// Builds a fresh broomstick whose durability starts at the default 10 out of a maximum of
        /// 10. The object stays inactive until every field is set. The save key parts "Vehicle" and
        /// "Broomstick" together with the ID "broom_1" produce the key checked at the end of Run.
        /// </summary>
        static Durability Broomstick()
        {
            var go = new GameObject("Broomstick");
            go.SetActive(false);
            Rows.Set(go.AddComponent<UniqueIDReference>(), "_id", "broom_1");
            var durability = go.AddComponent<Durability>();
            Rows.Set(durability, "_defaultValue", 10f);
            Rows.Set(durability, "_maxValue", 10f);
            Rows.Set(durability, "_saveKey", new[] { "Vehicle", "Broomstick" });
            go.AddComponent<DurabilitySaver>();
            go.SetActive(true);
            return durability;
        }

        public static List<string> Run()
        {
            Boot.Start(null, null);
            // Counts the exhausted messages; registered before any wear so that the single send is
            // caught.
            int exhausted = 0;
            Messager.Message onExhausted = _ => exhausted++;
            Messager.RegisterMessage("OnBroomstickDurabilityExhausted", onExhausted);
            var lines = new List<string>();
            var durability = Broomstick();
            // Runs the action first, then records the value, the maximum, the exhausted flag and
            // the message count.
            void Step(string what, System.Action act)
            {
                act();
                lines.Add($"{what}: {durability.CurrentValue}/{durability.MaxValue}, exhausted {durability.IsExhausted}, messages {exhausted}");
            }
            Step("new", () => { });
            // Consume 4 lowers the value from 10 to 6.
            Step("consume 4", () => durability.Consume(4));
            // Consume 8 clamps the value at 0, latches exhausted and sends the message once.
            Step("consume 8", () => durability.Consume(8));
            // While the value is exhausted, this wear is ignored: the value stays 0 and the
            // message count stays 1.
            Step("consume 1", () => durability.Consume(1));
            // Recover 3 gives 3 and clears the latch.
            Step("recover 3", () => durability.Recover(3));
            // Recover 20 clamps the value at 10.
            Step("recover 20", () => durability.Recover(20));
            // Consume 2.5 leaves 7.5, which is the value that gets saved.
            Step("consume 2.5", () => durability.Consume(2.5f));
            var saver = durability.GetComponent<DurabilitySaver>();
            // Saving happens before the object is destroyed. DestroyImmediate removes the object
            // now, so only the next Broomstick holds the ID "broom_1".
            GlobalVariablesJob.Run(saver.Save());
            Object.DestroyImmediate(durability.gameObject);

            // The next session's object starts at the default 10 until Load reads the saved 7.5
            // back.
            durability = Broomstick();
            Step("next session, new", () => { });
            GlobalVariablesJob.Run(durability.GetComponent<DurabilitySaver>().Load());
            Step($"loaded '{"Vehicle_Broomstick_broom_1_Durability"}' ({SaveFunction.KeyExists("Vehicle_Broomstick_broom_1_Durability")})", () => { });
            // Unregisters the listener so later runs do not increment this counter.
            Messager.RemoveMessage("OnBroomstickDurabilityExhausted", onExhausted);
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
