// Scene triggers and object utilities wired as callables. Under the trees a collision check (Player tag)
// fades the tagged foliage and raises the visitor's sorting group on entry, and fades the whole canopy back and lowers it
// on exit; a game-time tick and a placed lamp switch the zone's audio set; a cutscene's end selects its button; an
// animation event finds Ellie by tag and name and sends the bell message that ChangeMessageWithArgument named.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameplayIngredients;
using GameplayIngredients.Actions;
using TalviNex.AudioControl;
using TalviNex.GridBuildingSystem;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Rendering;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a small scene of triggers whose reactions are wired as Callable arrays. Run then
    /// moves objects, sets the clock, places props, plays a cutscene and fires an animation event,
    /// printing the observed state after each step. Setup must run first: it fills the static
    /// fields that State, Walk, Place and Run read, and it clears Messages, which the Ring_Bell
    /// handler appends to. Walk lets one second of the player loop pass so collisions and fades can
    /// complete before State is read. Place raises the grid system's non-public placed event by
    /// reflection, as if a prop had been built.
    /// </summary>
    public static class TriggersJob
    {
        public static GameObject Ellie, Cat, Canopy, Button;
        public static ZoneGlobalAudio Audio;
        public static PlayableDirector Cutscene;
        public static OnAnimationEventExecuteEvent Bell;
        public static ChangeMessageWithArgument BellName;
        public static readonly List<string> Messages = new List<string>();

        static T Wired<T>(params object[] fields) where T : MonoBehaviour => EffectActionsJob.Wired<T>(fields);

        /// <summary>
        /// Each walker starts at x = -10, outside the 4×4 zone at the origin, and carries the
        /// SortingGroup that State reads.
        /// </summary>
        static GameObject Walker(string name, string tag)
        {
            var go = new GameObject(name, typeof(BoxCollider2D), typeof(SortingGroup)) { tag = tag };
            go.transform.position = new Vector3(-10, 0);
            return go;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            Messages.Clear();
            Ellie = Walker("Ellie", "Player");
            Cat = Walker("Cat", "Untagged");
            Canopy = new GameObject("Canopy");
            foreach (var (name, tag) in new[] { ("Oak", "Foliage"), ("Birch", "Foliage"), ("Trunk", "Untagged") })
                new GameObject(name, typeof(SpriteRenderer)) { tag = tag }.transform.SetParent(Canopy.transform);
            // The renderer list is captured once here and becomes the exit action's fixed target
            // list.
            var renderers = Canopy.GetComponentsInChildren<SpriteRenderer>();

            var zone = new GameObject("UnderTrees");
            zone.SetActive(false);
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            // A default 1×1 box scaled by 4 covers x from -2 to 2. Walks to 0 and 0.5 therefore
            // enter it, and a walk to 10 leaves it.
            zone.transform.localScale = new Vector3(4, 4, 1);
            // Only objects tagged Player fire the check, so the untagged Cat walking in leaves
            // both alpha and order unchanged.
            Rows.Set(zone.AddComponent<OnCollisionCheck>(), "_targetTag", "Player");
            var check = zone.GetComponent<OnCollisionCheck>();
            // A mask of -1 sets every bit, so the check accepts colliders on all layers.
            Rows.Set(check, "_collisionLayerMask", (LayerMask)(-1));
            Rows.Set(check, "_onEnter", new Callable[] {
                Wired<FadeAllChildrenAction>("Transform", Canopy.transform, "EndValue", 0.3f, "Duration", 0.5f, "FindTag", "Foliage"), Wired<SetSortingOrderAction>("_sortingOrder", 5) });
            Rows.Set(check, "_onExit", new Callable[] { Wired<FadeAllAction>("SpriteRenderers", renderers, "EndValue", 1f, "Duration", 0.5f), Wired<SetSortingOrderAction>("_sortingOrder", 0) });
            // Stay gets an empty array rather than null.
            Rows.Set(check, "_onStay", new Callable[0]);
            zone.SetActive(true);

            var sets = new StringLetterTimeDefinedGlobalAudiosDictionary();
            foreach (var key in new[] { "Sunny", "Evening", "Cozy" }) sets[key] = Rows.Asset<LetterTimeDefinedGlobalAudios>(key);
            Audio = Rows.Asset<ZoneGlobalAudio>("ForestAudio", "_letterTimeDefinedGlobalAudiosSet", sets);
            // Every game-time update switches the zone's key to Evening, so setting the clock to
            // 18:00 shows Evening.
            Wired<OnGameTimeUpdateEvent>("OnGameTimeUpdate", new Callable[] { Wired<ChangeCurrentKeyOfZoneGlobalAudioAction>("_zoneGlobalAudio", Audio, "ChangeKeyAs", "Evening") });
            var cozy = Wired<ChangeCurrentKeyOfZoneGlobalAudioAction>("_zoneGlobalAudio", Audio, "ChangeKeyAs", "Cozy");
            // The PropIDContains check is read by reflection from the nested CheckType. Only prop
            // IDs containing "Lamp" pass, so "Chair_Oak" leaves the key as it is and "Lamp_Oak"
            // switches it to Cozy.
            Wired<OnGridBuildingAssetPlacedEvent>("_checkType", Rows.Nested(typeof(GridBuildingEventBase), "CheckType").GetField("PropIDContains").GetValue(null), "_containsPropID", "Lamp", "_calls", new Callable[] { cozy });

            new GameObject("EventSystem").AddComponent<EventSystem>();
            EventSystem.current = Object.FindObjectOfType<EventSystem>();
            Button = new GameObject("ContinueButton");
            Cutscene = new GameObject("Cutscene").AddComponent<PlayableDirector>();
            Wired<OnTimelineEndedEvent>("_playableDirector", Cutscene, "_onTimelineEnded", new Callable[] { Wired<SetSelectedGameObjectOfEventSystemAction>("SelectedGameObject", Button) });

            // The send action is created empty; BellName supplies its message.
            var ring = Wired<SendMessageAction>();
            BellName = new GameObject("BellName").AddComponent<ChangeMessageWithArgument>();
            BellName.SendMessageAction = ring;
            BellName.MessageWithArgument = "Ring_{0}";
            // The lookup asks for both the Player tag and the name Ellie. Success sends the ring,
            // and failure has an empty list, so nothing is sent.
            var find = Wired<FindGameObjectAndSetInstigatorLogic>("Mode", FindGameObjectAndSetInstigatorLogic.FindMode.Tag | FindGameObjectAndSetInstigatorLogic.FindMode.Name,
                "TagToFind", "Player", "NameToFind", "Ellie", "OnFindSuccess", new Callable[] { ring }, "OnFindFail", new Callable[0]);
            Bell = Wired<OnAnimationEventExecuteEvent>("OnExecute", new Callable[] { find });
            Messager.RegisterMessage("Ring_Bell", Rang);
        }

        /// <summary>
        /// A null sender is logged as "nobody".
        /// </summary>
        static void Rang(GameObject who) => Messages.Add($"Ring_Bell from {(who ? who.name : "nobody")}");

        /// <summary>
        /// Alphas are printed with up to two decimals, in child order Oak/Birch/Trunk.
        /// </summary>
        public static string State() => $"canopy alpha {string.Join("/", Canopy.GetComponentsInChildren<SpriteRenderer>().Select(r => r.color.a.ToString("0.##")))}, " +
            $"Ellie order {Ellie.GetComponent<SortingGroup>().sortingOrder}, cat order {Cat.GetComponent<SortingGroup>().sortingOrder}";

        public static void Walk(GameObject who, float x)
        {
            who.transform.position = new Vector3(x, 0);
            PlayerLoopRunner.RunSeconds(1);
        }

        /// <summary>
        /// The placed event is non-public and static, so it is reached by reflection with the prop
        /// ID as its only argument.
        /// </summary>
        public static void Place(string propID) => typeof(GridSpaceEventHandler).GetMethod("InvokeGridBuildingAssetPlacedEvent", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { propID });

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Walk(Cat, 0);
            output.WriteLine("cat under the trees: " + State());
            Walk(Ellie, 0.5f);
            output.WriteLine("Ellie under the trees: " + State());
            Walk(Ellie, 10);
            output.WriteLine("Ellie out again: " + State());
            TimeManager.SetCurrentHourAndMinute(18, 0);
            output.WriteLine($"clock at 18:00: zone audio {Audio.CurrentKey}");
            Place("Chair_Oak");
            output.WriteLine($"chair placed: zone audio {Audio.CurrentKey}");
            Place("Lamp_Oak");
            output.WriteLine($"lamp placed: zone audio {Audio.CurrentKey}");
            Cutscene.Play();
            // Two frames let the director start, so the selection can be compared before and after
            // the end.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"cutscene playing: selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
            Cutscene.Stop();
            output.WriteLine($"cutscene ended: selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
            // The first execution runs before the message is named, and the third runs with Ellie
            // inactive, so the lookup may fail. Messages shows which of the three sent Ring_Bell.
            Bell.OnAnimationEventExecute();
            BellName.ChangeMessage("Bell");
            Bell.OnAnimationEventExecute();
            Ellie.SetActive(false);
            Bell.OnAnimationEventExecute();
            output.WriteLine("bell animation event x3 (named after the first, Ellie away for the third): " + string.Join("; ", Messages));
            return 0;
        }
    }
}
