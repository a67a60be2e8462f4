// The generated "GEF" tasks (TalviNex.NodeCanvas.Generated), each run as the one state of an FSM on its agent: the
// task calls its target, writes the return value to the blackboard and ends with success, or failure on an exception;
// GiveItem adds to the player inventory and drops what does not fit.
using System.IO;
using DG.Tweening;
using GameplayIngredients;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using PixelCrushers.DialogueSystem;
using TalviNex.NodeCanvas.Generated;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    /// <summary>
    /// Three scripted sessions, each booting and then running generated tasks one at a time through
    /// Run.
    /// </summary>
    public static class GefTasksJob
    {
        /// <summary>Runs the task on the agent with these blackboard variables (name, value pairs); prints the end and the variables.</summary>
        public static string Run(GameObject agent, ActionTask task, params object[] variables)
        {
            // Graphs.Start builds the FSM on the agent, with the variables on its blackboard and
            // the task as its one state.
            var owner = Graphs.Start(agent, variables, task);
            // The status is read right after the start, before any frame runs. "Running" is
            // printed when there is no current state.
            var end = owner.behaviour.currentState?.status.ToString() ?? "Running";
            PlayerLoopRunner.RunFrames(1);
            // Strips the prefix, so the printed name reads like
            // "UnityEngine_Mathf_Max_float_float".
            var line = $"{task.GetType().Name.Replace("GEF_", "")}: {end}";
            // Variables come in name and value pairs. Each name is read back from the blackboard
            // after the task has run.
            for (int i = 0; i < variables.Length; i += 2) line += $", {variables[i]} = {owner.blackboard.GetVariable((string)variables[i])?.value}";
            // Each task gets its own agent. Destroy takes effect later in the frame, so the values
            // read above are not affected.
            Object.Destroy(agent);
            return line;
        }

        static GameObject Agent(string name = "Agent") => new GameObject(name);

        public static int Unity(string[] args, TextReader input, TextWriter output)
        {
            // Boots the "Tasks" scene with a builder that adds nothing.
            Boot.Start("Tasks", _ => { });
            // Gives LoadSceneAsync a "Forest" scene to load, holding a Tree to look for
            // afterwards.
            SceneManager.RegisterSceneBuilder("Forest", _ => new GameObject("Tree"));
            // Max(3.5, -1) writes 3.5 into "max".
            output.WriteLine(Run(Agent(), new GEF_UnityEngine_Mathf_Max_float_float { Arg_a = 3.5f, Arg_b = -1f, ReturnTarget = Graphs.Var<float>("max") }, "max", 0f));
            // The argument is bound to the blackboard's f, so 2.1 is read from there and CeilToInt
            // writes 3 into "ceil".
            output.WriteLine(Run(Agent(), new GEF_UnityEngine_Mathf_CeilToInt_float { Arg_f = Graphs.Var<float>("f"), ReturnTarget = Graphs.Var<int>("ceil") }, "f", 2.1f, "ceil", 0));
            output.WriteLine(Run(Agent(), new GEF_string_Concat_string_string_string { Arg_str0 = "Talvi", Arg_str1 = "-", Arg_str2 = "Nex", ReturnTarget = Graphs.Var<string>("name") }, "name", ""));
            // The points are 3 and 4 apart on two axes, so the distance is 5.
            output.WriteLine(Run(Agent(), new GEF_UnityEngine_Vector3_Distance_Vector3_Vector3 { Arg_a = Vector3.zero, Arg_b = new Vector3(3, 4, 0), ReturnTarget = Graphs.Var<float>("distance") }, "distance", 0f));
            // A quarter of the way from black to white gives 0.25 on each colour channel, with
            // alpha 1 at both ends.
            output.WriteLine(Run(Agent(), new GEF_UnityEngine_Color_Lerp_Color_Color_float { Arg_a = Color.black, Arg_b = Color.white, Arg_t = 0.25f, ReturnTarget = Graphs.Var<Color>("color") }, "color", Color.clear));
            var hand = Agent("Body");
            // The task has no target field, so Hand is put under the agent it runs on.
            new GameObject("Hand").transform.SetParent(hand.transform, false);
            output.WriteLine(Run(hand, new GEF_UnityEngine_Transform_Find_string { Arg_n = "Hand", ReturnTarget = Graphs.Var<Transform>("found") }, "found", hand.transform));
            output.WriteLine(Run(Agent(), new GEF_UnityEngine_SceneManagement_SceneManager_LoadSceneAsync_string { Arg_sceneName = "Forest", ReturnTarget = Graphs.Var<AsyncOperation>("loading") }, "loading", new AsyncOperation()));
            // Two frames let the asynchronous load finish before the active scene and the Tree are
            // checked.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"scene: {SceneManager.GetActiveScene().name}, tree: {GameObject.Find("Tree") != null}");
            var leaf = new GameObject("Leaf").AddComponent<SpriteRenderer>();
            // A 2 s fade to 0, with no return value and no variables to print.
            output.WriteLine(Run(Agent(), new GEF_DG_Tweening_DOTweenModuleSprite_DOFade_SpriteRenderer_float_float { Arg_target = leaf, Arg_endValue = 0f, Arg_duration = 2f }));
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"leaf alpha after 0.5s: {leaf.color.a:0.00}");
            // With complete set to true, DOTween finishes the tween before killing it, so the
            // alpha jumps to its end value 0. The number of tweens killed goes into "killed".
            output.WriteLine(Run(Agent(), new GEF_DG_Tweening_DOTween_Kill_System_Object_bool { Arg_targetOrId = Graphs.Var<object>("target"), Arg_complete = true, ReturnTarget = Graphs.Var<int>("killed") }, "target", leaf, "killed", 0));
            output.WriteLine($"leaf alpha after the kill: {leaf.color.a:0.00}");
            // No sprite renderer to fade: the tween call throws and the task fails.
            output.WriteLine(Run(Agent(), new GEF_DG_Tweening_DOTweenModuleSprite_DOFade_SpriteRenderer_float_float { Arg_target = (SpriteRenderer)null, Arg_endValue = 0f, Arg_duration = 1f }));
            return 0;
        }

        public static int Messages(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Tasks", _ => { });
            // The Lua sets Gold to 40 and returns 42 into "result", and the next line reads Gold
            // back as 40.
            output.WriteLine(Run(Agent(), new GEF_PixelCrushers_DialogueSystem_Lua_Run_string { Arg_luaCode = "Variable[\"Gold\"] = 40; return Variable[\"Gold\"] + 2", ReturnTarget = Graphs.Var<Lua.Result>("result") }, "result", new Lua.Result()));
            output.WriteLine($"Lua Gold: {DialogueLua.GetVariable("Gold").AsInt}");
            var heard = "";
            // Appends the name of the instigator, which the task reads from the blackboard's "who"
            // and is Anna.
            Messager.Message onOpen = instigator => heard += $"DoorOpened by {instigator?.name}";
            Messager.RegisterMessage("DoorOpened", onOpen);
            output.WriteLine(Run(Agent("Key"), new GEF_GameplayIngredients_Messager_Send_string_GameObject { Arg_eventName = "DoorOpened", Arg_instigator = Graphs.Var<GameObject>("who") }, "who", new GameObject("Anna")));
            output.WriteLine($"heard: {heard}");
            // The listener is removed so that it does not outlive this session.
            Messager.RemoveMessage("DoorOpened", onOpen);
            var bell = Agent("Bell");
            // Response is a non-public type nested in EventNotifier, so it is built through
            // reflection with EventName "Ring".
            var rung = Rows.Make(typeof(EventNotifier).GetNestedType("Response", System.Reflection.BindingFlags.NonPublic), "EventName", "Ring");
            var onNotified = new UnityEvent();
            onNotified.AddListener(() => output.WriteLine("bell: rung"));
            Rows.Set(rung, "OnNotified", onNotified);
            // A List of that Response type is made through reflection, because the type cannot be
            // named in code.
            var list = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(rung.GetType()));
            list.Add(rung);
            UIJobs.Add<EventNotifier>(bell, "_responses", list);
            // Notify("Ring") runs the listener while the task runs, so "bell: rung" is printed
            // before the task's own line.
            output.WriteLine(Run(bell, new GEF_TalviNex_EventNotifier_Notify_string { Arg_eventName = "Ring" }));
            // Lua that does not parse: Lua.Run reports it and returns no value, so the task still succeeds.
            output.WriteLine(Run(Agent(), new GEF_PixelCrushers_DialogueSystem_Lua_Run_string { Arg_luaCode = "return (", ReturnTarget = Graphs.Var<Lua.Result>("result") }, "result", new Lua.Result()));
            return 0;
        }

        public static int Gameplay(string[] args, TextReader input, TextWriter output)
        {
            // The drop prefab carries a DropItem and its icon renderer, ready for what GiveItem
            // cannot fit.
            Setup.Prefab("ItemObjectPrefabs/DropObject", go => Rows.Set(go.AddComponent<DropItem>(), "_icon", go.AddComponent<SpriteRenderer>()));
            var inventory = ItemsJob.Setup();
            var player = Agent("Player");
            // Both Fatigue tasks start from 20 of 60. Relative is false for the first and true for
            // the second.
            var fatigue = UIJobs.Add<Fatigue>(player, "_maxValue", 60f, "_currentValue", 20f);
            output.WriteLine(Run(player, new GEF_TalviNex_Fatigue_RecoverFatiguePercent_float_bool { Arg_percent = 0.5f, Arg_relative = false }) + $", fatigue {fatigue.CurrentValue}/{fatigue.MaxValue}");
            // Run destroyed the previous agent, so the second task gets a fresh player with the
            // same starting values.
            player = Agent("Player");
            fatigue = UIJobs.Add<Fatigue>(player, "_maxValue", 60f, "_currentValue", 20f);
            output.WriteLine(Run(player, new GEF_TalviNex_Fatigue_RecoverMaxFatiguePercent_float_bool { Arg_percent = 0.25f, Arg_relative = true }) + $", fatigue {fatigue.CurrentValue}/{fatigue.MaxValue}");
            output.WriteLine(Run(Agent(), new GEF_TalviNex_Time_Utility_GetElapsedHour_GameDateTime_GameDateTime {
                Arg_startTime = new GameDateTime(1, 1, 1, 6), Arg_endTime = new GameDateTime(1, 1, 2, 9, 30), ReturnTarget = Graphs.Var<double>("hours") }, "hours", 0d));
            var spots = Agent("Spots");
            for (int i = 0; i < 3; i++)
            {
                var spot = new GameObject($"Spot{i}");
                spot.transform.SetParent(spots.transform, false);
                spot.transform.position = new Vector3(i * 2, 1, 0);
                spot.AddComponent<SelectablePoint>();
            }
            // Three child spots at x 0, 2 and 4. The starting value is the first of them, so a
            // different spot shows that the lookup changed it.
            spots.AddComponent<SpotSelector>();
            output.WriteLine(Run(spots, new GEF_TalviNex_SpotSelector_GetSpotOfInputIndex_int { Arg_index = 2, ReturnTarget = Graphs.Var<SelectableSpot>("spot") }, "spot", (SelectableSpot)spots.GetComponentInChildren<SelectablePoint>()));
            var witch = Agent("Witch");
            witch.AddComponent<ObjectParent>();
            // The handler sits on a sibling child, Effects, while the subject passed in is the
            // Hand child. The starting value is an unrelated handler, so the print shows whether
            // the witch's handler was found.
            UIJobs.Child(witch, "Effects").AddComponent<StatusEffectHandler>();
            var hand = UIJobs.Child(witch, "Hand");
            output.WriteLine(Run(Agent(), new GEF_TalviNex_StatusEffectUtility_GetStatusEffectHandler_GameObject { Arg_subject = hand, ReturnTarget = Graphs.Var<StatusEffectHandler>("handler") }, "handler", Agent("Unset").AddComponent<StatusEffectHandler>()));
            // No subject: the lookup throws and the task fails.
            output.WriteLine(Run(Agent(), new GEF_TalviNex_StatusEffectUtility_GetStatusEffectHandler_GameObject { Arg_subject = (GameObject)null }));
            // GiveItem on the player's inventory: what does not fit in the bag of 2 stacks of 10 is dropped.
            var give = Graphs.Start(inventory.gameObject, new object[0], new global::TalviNex.NodeCanvas.GiveItem { ItemDefinition = ItemsJob.Apple, Amount = 25 });
            // GiveItem is started directly rather than through Run, so the inventory object is not
            // destroyed. Of the 25 apples, 2 stacks of 10 take 20.
            output.WriteLine($"GiveItem 25 Apple: {give.behaviour.currentState?.status}, Apple {InventoryUtility.GetItemCount(null, ItemsJob.Apple)}");
            // Two frames let the dropped object appear before it is looked up.
            PlayerLoopRunner.RunFrames(2);
            var dropped = Object.FindObjectOfType<DropItem>();
            // The 5 apples left over should lie at the inventory's position.
            output.WriteLine($"dropped: {dropped?.ItemInfo.Amount} {dropped?.ItemInfo.Item?.name} at the player: {dropped?.transform.position == inventory.transform.position}");
            return 0;
        }
    }
}
