// A GameplayIngredients Callable chain at a shop door as a scene would wire it: a name check on the
// instigator, Lua counting the visits, a user stat, an achievement unlocked on the second visit, the achievement
// check lighting the sign, and a teleport of the visitor inside.
using System.IO;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ActionsJob
    {
        /// <summary>
        /// The chain's root. Run hands every visitor to it, so Setup must have run first or the
        /// call receives null.
        /// </summary>
        public static Callable Door;
        public static GameObject Sign;

        /// <summary>
        /// Creates a new GameObject named after T and adds a T to it. It then reads fields as
        /// alternating name/value pairs and passes each pair to Rows.Set. Every name must be a
        /// string and the array must have even length, or the cast or the index on the last pair
        /// throws.
        /// </summary>
        public static T Call<T>(params object[] fields) where T : Callable
        {
            var call = new GameObject(typeof(T).Name).AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(call, (string)fields[i], fields[i + 1]);
            return call;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            // The achievement and the stat are cleared before the chain is built. Without this, an
            // ACH_REGULAR stored by an earlier run would make checkRegular light the sign on
            // Ellie's first visit.
            PlayerPrefs.DeleteKey("Achievement_ACH_REGULAR");
            PlayerPrefs.DeleteKey("Stat_STAT_VISITS");
            DialogueLua.SetVariable("Visits", 0);
            Sign = new GameObject("Sign");
            Sign.SetActive(false);
            // The Callables are built leaves first because each logic node takes the nodes it
            // fires as arrays of already-built objects.
            var inside = Call<TeleportToPositionAction>("_teleportInstigator", true, "_destinationPosition", new Vector3(4, 1));
            var lightSign = Call<SetActivationAction>("Target", Sign, "StateToSet", ActivationSetter.State.Activate);
            var checkRegular = Call<CheckUserAchievementAchievedLogic>("_achievementID", "ACH_REGULAR", "_onAchieved", new Callable[] { lightSign }, "_onUnachieved", new Callable[0]);
            var unlock = Call<UnlockUserAchievementAction>("_achievementID", "ACH_REGULAR");
            // This check sits after count in the same list, so it sees the current visit. The
            // first visit leaves Visits at 1 (false); the second makes it 2 and runs unlock.
            var secondVisit = Call<CheckLuaConditionLogic>("LuaCondition", "Variable[\"Visits\"] >= 2", "OnConditionTrue", new Callable[] { unlock }, "OnConditionFalse", new Callable[0]);
            var count = Call<RunLuaCodeAction>("LuaCode", "Variable[\"Visits\"] = Variable[\"Visits\"] + 1");
            var stat = Call<AdjustUserIntStatAction>("_statID", "STAT_VISITS", "_deltaValue", 1);
            // In _onTrue, count comes before secondVisit and secondVisit before checkRegular, so
            // an unlock made on this visit is already in place when the achievement is checked. A
            // name other than Ellie runs the empty _onFalse list instead.
            Door = Call<CheckGameObjectNameLogic>("_checkName", "Ellie", "_onTrue", new Callable[] { count, stat, secondVisit, checkRegular, inside }, "_onFalse", new Callable[0]);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var stats = Manager.Get<StatsAndAchievementManager>();
            foreach (var name in new[] { "Ellie", "Cat", "Ellie" })
            {
                var visitor = name == "Ellie" ? TalviNex.Player.Setup.Player() : new GameObject(name);
                Callable.Call(Door, visitor);
                // Sixty frames let anything the chain starts over several frames settle before the
                // state is printed.
                PlayerLoopRunner.RunFrames(60);
                output.WriteLine($"{name} at the door: visits {DialogueLua.GetVariable("Visits").AsInt}, stat {stats.GetIntStat("STAT_VISITS")}, " +
                    $"regular {stats.IsAchieved("ACH_REGULAR")}, sign lit {Sign.activeSelf}, {name} at {visitor.transform.position}");
            }
            return 0;
        }
    }
}
