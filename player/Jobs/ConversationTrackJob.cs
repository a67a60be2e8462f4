// A cutscene's conversation track. When the timeline reaches a conversation clip the
// clip starts its conversation once, holds the whole timeline at the clip's end and lets it play on only when the
// conversation has ended.
using System.IO;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a timeline with one conversation track holding two one-second clips, Intro at 1 s and
    /// Outro at 4 s, plays it and steps the player loop to show where the director stands and which
    /// conversation is active. Each conversation has a single root entry with no links, so one
    /// continue-all ends it. Run lets each clip reach its end, continues the conversation and
    /// prints the state before and after.
    /// </summary>
    public static class ConversationTrackJob
    {
        /// <summary>
        /// Created and started in Setup; State reads its time and play state.
        /// </summary>
        public static PlayableDirector Director;

        public static void Setup()
        {
            Boot.Start(null, null);
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            foreach (var (id, title, line) in new[] { (1, "Intro", "The lake is frozen."), (2, "Outro", "See you at the festival.") })
            {
                var conversation = new Conversation(id, title);
                // A single root entry with no links, so the conversation ends at its first
                // continue.
                conversation.dialogueEntries.Add(new DialogueEntry(1, id, 0, 0, line) { isRoot = true });
                database.conversations.Add(conversation);
            }
            // The database is made the default and reset before the controller below is created.
            DialogueManager.databaseManager.defaultDatabase = database;
            DialogueManager.ResetDatabase();
            new GameObject("Dialogue Manager").AddComponent<DialogueSystemController>();
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var track = timeline.CreateTrack<ConversationTrack>("Talk");
            // Clips start at 1 s and 4 s and last 1 s, so their ends fall at 2 s and 5 s, where a
            // running conversation holds the timeline.
            foreach (var (start, title) in new[] { (1.0, "Intro"), (4.0, "Outro") })
            {
                var clip = track.CreateClip<ConversationClip>();
                clip.start = start;
                clip.duration = 1;
                // The clip's template gets the conversation title in _conversationID.
                Rows.Set(((ConversationClip)clip.asset).template, "_conversationID", title);
            }
            Director = new GameObject("Cutscene").AddComponent<PlayableDirector>();
            // With DirectorWrapMode.None the director stops at the timeline's end instead of
            // looping or holding.
            Director.extrapolationMode = DirectorWrapMode.None;
            Director.playableAsset = timeline;
            Director.Play();
        }

        static string State() => $"timeline at {Director.time:0.0} ({Director.state}), conversation {(DialogueManager.isConversationActive ? DialogueManager.lastConversationStarted : "none")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // At 0.5 s the timeline has not reached the first clip.
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"0.5 s: {State()}");
            PlayerLoopRunner.RunSeconds(1f);
            output.WriteLine($"1.5 s: {State()}");
            // Reaches 3.5 s of play, past the Intro clip's end at 2 s, so the print shows whether
            // the timeline is held there while Intro is still active.
            PlayerLoopRunner.RunSeconds(2f);
            output.WriteLine($"2 s later: {State()}");
            DialogueManager.instance.OnConversationContinueAll();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"conversation continued to its end, 0.5 s: {State()}");
            // Two more seconds after Intro ends reach the Outro clip from 4 s to 5 s; as the last
            // clip, its end is also the timeline's end.
            PlayerLoopRunner.RunSeconds(2f);
            output.WriteLine($"2 s later (the last clip ends the timeline): {State()}");
            DialogueManager.instance.OnConversationContinueAll();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"continued: {State()}");
            return 0;
        }
    }
}
