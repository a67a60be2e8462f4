// Schedule and time checks: over the baker's schedule selector (day: the shop's counter, night: home), a graph
// finds which villagers follow a given schedule now and which are estimated in a scene, gets the schedule of a letter
// time, and the clock conditions (letter time, between letter times, between hours; both wrap past midnight).
using System.Collections.Generic;
using System.IO;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.NodeCanvas;
using TalviNex.Time;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Check builds a throwaway graph for each condition. Follows, InScene and Clock differ only in
    /// the condition they hand to it, and all of them read the baker that NpcPlacesJob.Setup
    /// builds.
    /// </summary>
    public static class ScheduleChecksJob
    {
        public static BehaviourTree Day, Night;

        public static void Setup()
        {
            NpcPlacesJob.Setup();
            ClockJob.Prepare();
            // Slots 0 and 1 of the baker's schedule container each give their first selectable
            // schedule, cast to BehaviourTree. The renames give the two schedules readable names
            // in the output.
            Day = (BehaviourTree)NpcPlacesJob.Baker.ScheduleContainer.SchedulesByTime[0].SelectableSchedule[0];
            Night = (BehaviourTree)NpcPlacesJob.Baker.ScheduleContainer.SchedulesByTime[1].SelectableSchedule[0];
            Day.name = "Baker_Counter";
            Night.name = "Baker_Home";
        }

        /// <summary>Whether the condition lets the graph past it (within two frames).</summary>
        public static string Check(ConditionTask condition)
        {
            // Result is seeded with an empty list, which conditions that collect villager names
            // write into.
            var owner = Start(new GameObject("Checker"), new object[] { "Result", new List<string>() }, Fsm(null, condition, null));
            PlayerLoopRunner.RunFrames(2);
            var passed = !owner.isRunning || owner.currentRootStateName != "Idle";
            var result = owner.Get<List<string>>("Result");
            // Each check owns its own object, which is destroyed after reading so checkers do not
            // pile up across calls.
            Object.Destroy(owner.gameObject);
            // For example, a passing condition that wrote one name gives "passes [name]". With no
            // names written, the result is just "passes" or "holds".
            return (passed ? "passes" : "holds") + (result.Count > 0 ? $" [{string.Join(", ", result)}]" : "");
        }

        public static string Follows(BehaviourTree schedule) => Check(new CheckScheduleNameFromScheduleSelectors { LetterTimeSet = NpcPlacesJob.Baker.LetterTimes, Schedule = schedule,
            ScheduleSelectors = new[] { NpcPlacesJob.Baker }, ResultNPC = Var<List<string>>("Result") });

        public static string InScene(string scene) => Check(new CheckLerpSceneFromScheduleSelectors { SceneName = scene, ScheduleSelectors = new[] { NpcPlacesJob.Baker }, ResultNPC = Var<List<string>>("Result") });

        public static string Clock() => $"letter time Day {Check(new CheckCurrentLetterTime { CompareLetterTimeID = "Day" })}, " +
            $"Evening..Dawn {Check(new CheckCurrentLetterTimeBetween { StartLetterTimeId = "Evening", EndLetterTimeId = "Dawn" })}, " +
            $"22:00..02:00 {Check(new CheckCurrentTimeBetween { StartHour = 22d, StartMinute = 0d, EndHour = 2d, EndMinute = 0d })}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The times cover the morning, a later morning hour, late night inside 22:00..02:00,
            // and 02:00 itself, which is the edge of that window.
            foreach (var (h, m) in new[] { (8, 0), (9, 0), (23, 30), (2, 0) })
            {
                TimeManager.SetCurrentHourAndMinute(h, m);
                // Two frames let clock-driven components catch up with the newly set time before
                // the checks read it.
                PlayerLoopRunner.RunFrames(2);
                output.WriteLine($"{h:00}:{m:00} baker at {NpcPlacesJob.Where()}: follows counter {Follows(Day)}, home {Follows(Night)}; in Shop {InScene("Shop")}; {Clock()}");
            }
            // Index starts as {0, 0} and Schedule as an empty BehaviourTree, so both variables
            // exist before the getter writes night's schedule into Schedule.
            var getter = Start(new GameObject("Getter"), new object[] { "Index", new List<int> { 0, 0 }, "Schedule", ScriptableObject.CreateInstance<BehaviourTree>() },
                new CurrentScheduleByLetterTimeGetter { ScheduleContainer = NpcPlacesJob.Baker.ScheduleContainer, SelectedIndex = Var<List<int>>("Index"), LetterTime = "Night", CurrentSchedule = Var<BehaviourTree>("Schedule") });
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"night's schedule: {getter.Get<BehaviourTree>("Schedule").name}");
            return 0;
        }
    }
}
