// The notice board. PostManager loads the posts (Resources/Post); the board's data manager draws up to
// its level's count on each sleep (preferential posts first, six random slots), drops quest posts whose Lua offer
// conditions fail, removes an accepted post, and its saver keeps posts, slots and level; the board's sprite follows the count.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using PixelCrushers.QuestMachine.DialogueSystemSupport;
using TalviNex.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalviNex.Player
{
    public static class NoticeBoardJob
    {
        /// <summary>
        /// Data carries the data manager and its saver, and Board is the world object. Run destroys
        /// and rebuilds both to check that the saved state loads back unchanged.
        /// </summary>
        public static GameObject Data, Board;

        public static void Setup()
        {
            // Each post is registered under "Post/" + id, which is the path that
            // Resources.LoadAll<Post>("Post") reads.
            Post Make(string id, Post.PostType type, bool preferential = false, PixelCrushers.QuestMachine.Quest quest = null)
            {
                var post = Rows.Asset<Post>(id, "ID", id, "Type", type, "IsPreferential", preferential, "Quest", quest);
                Resources.Register("Post/" + id, post);
                return post;
            }
            // This unregisters posts left from an earlier setup in the same process. It must run
            // before Make, or old and new posts would both load.
            Resources.LoadAll<Post>("Post").ToList().ForEach(p => Resources.Unregister("Post/" + p.name));
            var herbs = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            herbs.id = new PixelCrushers.StringField("Q_Herbs");
            var condition = ScriptableObject.CreateInstance<LuaQuestCondition>();
            // The offer condition reads the Lua variable HerbQuestOpen. Setup sets it to false,
            // and Run sets it to true before the sleep, so the herb post can be drawn.
            condition.conditions = "Variable[\"HerbQuestOpen\"] == true";
            herbs.offerConditionSet.conditionList.Add(condition);
            // This makes six posts: LostCat is the only preferential one, four are normal, and
            // HerbRequest is the quest post.
            Make("LostCat", Post.PostType.Normal, true);
            foreach (var id in new[] { "Bakery", "Weather", "Concert", "Market" }) Make(id, Post.PostType.Normal);
            Make("HerbRequest", Post.PostType.Quest, false, herbs);
            Boot.Start(null, null);
            DialogueLua.SetVariable("HerbQuestOpen", false);
            // Each Lua function found is registered with a null target, as a static method, so Lua
            // calls such as CheckQuestIsPosted in Run resolve.
            foreach (var (key, _, method) in LuaUtility.FindAllLuaFunction(false)) Lua.RegisterFunction(key, null, method);
            var journal = new GameObject("Journal").AddComponent<QuestJournal>();
            journal.questList.Add(herbs);

            Data = new GameObject("NoticeBoardData", typeof(UniqueIDReference));
            // There are two level entries. Run levels up once before the sleep, so that draw uses
            // the level-1 count, which the State line prints as max.
            Rows.Set(Data.AddComponent<NoticeBoardDataManager>(), "_maxPostCountByLevel", new object[] { 2, 4 });
            Rows.Set(Data.AddComponent<NoticeBoardDataSaver>(), "_dataManager", Data.GetComponent<NoticeBoardDataManager>());
        }

        /// <summary>The board in the world, with one sprite for no posts, 1-3 and 4+.</summary>
        public static void PlaceBoard()
        {
            Board = new GameObject("NoticeBoard");
            // The board stays inactive while its fields are set. Its components' Awake and
            // OnEnable then run on activation, with the sprite controller already wired in.
            Board.SetActive(false);
            var sprites = new GameObject("Sprite").AddComponent<NoticeBoardSpriteController>();
            sprites.transform.SetParent(Board.transform);
            Rows.Set(sprites, "_noticeBoardSpriteRenderer", sprites.gameObject.AddComponent<SpriteRenderer>());
            Rows.Set(sprites, "_spritesByPostCounts", new object[] { Blank("Empty"), Blank("Few"), Blank("Full") });
            Rows.Set(Board.AddComponent<NoticeBoard>(), "_spriteController", sprites);
            Board.SetActive(true);
        }

        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// This drives a coroutine synchronously. When a step yields another IEnumerator, that one
        /// runs to completion first. Any other yielded value, such as a wait, is stepped past
        /// without waiting.
        /// </summary>
        static void Run(IEnumerator routine) { while (routine.MoveNext()) if (routine.Current is IEnumerator inner) Run(inner); }

        public static string State()
        {
            var data = NoticeBoardDataManager.Instance;
            // Posts are ordered by slot index, and the board sprite name is appended. This way the
            // saved-versus-loaded comparison covers the slot positions and the sprite as well.
            return $"level {data.Level} (max {data.MaxPostCount}): " + string.Join(", ", data.PostsWithIndices.OrderBy(p => p.Index).Select(p => $"{p.Index}:{p.Post.ID}")) +
                $"; board sprite {Board.GetComponentInChildren<SpriteRenderer>().sprite.name}";
        }

        public static List<string> Run(int seed)
        {
            var lines = new List<string>();
            // The seed is set before Setup, so the random slot draw repeats for the same seed;
            // without an argument the seed is 3.
            Random.InitState(seed);
            Setup();
            // Load runs before anything has been saved in this process, which gives the first-day
            // state.
            Run(Data.GetComponent<NoticeBoardDataSaver>().Load());
            PlaceBoard();
            lines.Add($"first day (nothing saved): {State()}");
            // The herb condition is opened and the level raised before the sleep, so the draw can
            // both post the quest and use the larger count.
            DialogueLua.SetVariable("HerbQuestOpen", true);
            NoticeBoardDataManager.Instance.LevelUp();
            var done = false;
            // Sleep yields the event's enumerator so the manager's coroutine runs it to the end,
            // then sets done. RunUntil advances at most 100 frames waiting for that flag.
            IEnumerator Sleep() { yield return SleepCoroutineEvent.Coroutine_OnBeginFadeIn.Invoke(); done = true; }
            Data.GetComponent<NoticeBoardDataManager>().StartCoroutine(Sleep());
            PlayerLoopRunner.RunUntil(() => done, 100);
            lines.Add($"after a sleep at level 1: {State()}; herb quest posted {Lua.IsTrue("CheckQuestIsPosted(\"Q_Herbs\")")}");
            NoticeBoardDataManager.Instance.RemovePost("LostCat");
            DialogueLua.SetVariable("HerbQuestOpen", false);
            // Turning the board off and on runs its OnDisable and OnEnable again after the
            // removal, which the label calls the board being seen again.
            Board.SetActive(false);
            Board.SetActive(true);
            lines.Add($"lost cat accepted, herb quest closed, board seen again: {State()}");
            Run(Data.GetComponent<NoticeBoardDataSaver>().Save());
            // The state is captured before destruction. The loaded state must produce the
            // identical string for "same as saved" to print True.
            var saved = State();
            // DestroyImmediate removes the old objects at once rather than at frame end, so the
            // second Setup does not build new ones beside them.
            Object.DestroyImmediate(Board);
            Object.DestroyImmediate(Data);
            Setup();
            Run(Data.GetComponent<NoticeBoardDataSaver>().Load());
            PlaceBoard();
            lines.Add($"loaded: {State()}; same as saved {State() == saved}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // The optional first argument is parsed as the seed; a non-numeric argument makes
            // int.Parse throw.
            foreach (var line in Run(args.Length > 0 ? int.Parse(args[0]) : 3)) output.WriteLine(line);
            return 0;
        }
    }
}
