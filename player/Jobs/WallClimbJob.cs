// After a slip from high up, the falling-animation task times the landing and finish clips to the climber's landing duration.
// Then the cliff itself: a climbing area (its tilemap of ground, entrance and wall tiles, each wall row one height higher) and
// its entrance's trigger; Ellie walks onto the entrance holding the key each input line names (default "w"; each line climbs anew), starts climbing
// (her foot shape switches to the climbing one, z takes the tile's height) and climbs on while the key is held, staying put once it is let go; a slip message drops her from there, the
// climber picks the fall's height level, slides her down and lands her on the entrance; holding s brings her down onto
// the entrance (no landing); the bubble ride's StartClimb puts her on the wall higher up, where a slip leaves her
// climbing while the sticky-hands effect is on her and, once it is released, is a longer fall; a wall that vanishes under her drops her at once.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Core.CustomMessageHandler;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using NodeCanvas.Framework;
using TalviNex.Core.WallClimbing;
using TalviNex.Core.WallClimbing.NodeCanvas;
using UnityEngine;

namespace TalviNex.Player
{
    public static class WallClimbJob
    {
        static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Cliff", _ => { });
            var go = new GameObject("Ellie");
            var animator = go.AddComponent<Animator>();
            var holder = new GameObject("Climber");
            holder.SetActive(false);
            var climber = holder.AddComponent<NewWallClimber>();
            climber.State = ClimberState.Slipping;
            WallClimberFallingAnimationActionTask Task(AnimationClip finish) => new WallClimberFallingAnimationActionTask
            {
                FallingHeightLevel = new BBParameter<ClimberFallingHeightLevel>(ClimberFallingHeightLevel.High),
                WallClimber = new BBParameter<NewWallClimber>(climber), Animator = new BBParameter<Animator>(animator),
                LowLandingClip = new BBParameter<AnimationClip>(Clip("Land_Low", 0.4f)), MediumLandingClip = new BBParameter<AnimationClip>(Clip("Land_Medium", 0.8f)),
                HighLandingClip = new BBParameter<AnimationClip>(Clip("Land_High", 1.2f)), LandingFinishClip = new BBParameter<AnimationClip>(finish),
            };
            string State() => animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbingFalling_Finish") ? "Finish" : animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbingFalling_High") ? "High" : "none";
            var task = Task(Clip("Land_Finish", 0.6f));
            output.WriteLine($"falling: {task.Execute(animator, null)}, state {State()}, speed {animator.speed}");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"still slipping after 0.5 s: {task.Execute(animator, null)}, speed {animator.speed}");
            climber.State = ClimberState.Waiting;
            var start = UnityEngine.Time.time;
            string last = null;
            while (task.Execute(animator, null) == Status.Running)
            {
                if (State() != last) output.WriteLine($"landed +{UnityEngine.Time.time - start:0.00} s: state {last = State()}, speed {animator.speed:0.00}");
                PlayerLoopRunner.Frame();
            }
            output.WriteLine($"done +{UnityEngine.Time.time - start:0.00} s: {task.status}, speed {animator.speed}");
            output.WriteLine($"without a finish clip: {Task(null).Execute(animator, null)}");
            Jobs.Lines(input, output, new[] { "w" }, key => { foreach (var line in Climb(key)) output.WriteLine(line); });
            return 0;
        }
    
        static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        /// <summary>The cliff scene: the climbing area's tilemap (cells 0.5 units; ground rows y -4..-3, entrance rows -2..-1, wall
        /// rows 0..15 with height row / 2 + 1) and its entrance region; Ellie with her input, mover, foot and climbing shapes.</summary>
        public static NewWallClimber Cliff(out ClimbingArea area, out ClimbingAreaEntrance entrance)
        {
            Boot.Start("Cliff", _ => { });
            var actions = ScriptableObject.CreateInstance<InputActionAsset>();
            actions.AddActionMap("Playing").AddAction("Movement", InputActionType.Value).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            GameInputManager.PlayerInput.actions = actions;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            var cliff = new GameObject("Cliff");
            cliff.SetActive(false);
            var map = new GameObject("AreaTilemap", typeof(Tilemap), typeof(TilemapRenderer));
            map.transform.SetParent(cliff.transform, false);
            var tilemap = map.GetComponent<Tilemap>();
            Tile Tile(string name) { var t = ScriptableObject.CreateInstance<Tile>(); t.name = name; return t; }
            Tile ground = Tile("Rock_Ground"), door = Tile("Rock_Entrance"), wall = Tile("Rock_Wall");
            for (int x = -4; x < 4; x++)
                for (int y = -4; y < 16; y++)
                {
                    var cell = new Vector3Int(x, y, 0);
                    tilemap.SetTile(cell, y < -2 ? ground : y < 0 ? door : wall);
                    if (y >= 0) tilemap.SetTransformMatrix(cell, Matrix4x4.Translate(new Vector3(0, 0, y / 2 + 1)));
                }
            var outline = cliff.AddComponent<PolygonCollider2D>();
            outline.SetPath(0, new[] { new Vector2(-2, 0), new Vector2(2, 0), new Vector2(2, 8), new Vector2(-2, 8) });
            area = Add<ClimbingArea>(cliff, "_rigidbody", cliff.AddComponent<Rigidbody2D>(), "_grid", cliff.AddComponent<Grid>(), "_areaTilemap", tilemap,
                "_areaTilemapRenderer", map.GetComponent<TilemapRenderer>(), "_areaCollider", outline);
            var door0 = new GameObject("Entrance (Z:0)", typeof(Rigidbody2D), typeof(PolygonCollider2D));
            door0.transform.SetParent(cliff.transform, false);
            door0.GetComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(-2, -1), new Vector2(2, -1), new Vector2(2, 0), new Vector2(-2, 0) });
            entrance = door0.AddComponent<ClimbingAreaEntrance>();
            entrance.Area = area;
            Rows.Set(area, "_entrances", new[] { entrance });
            cliff.SetActive(true);

            var ellie = new GameObject("Ellie");
            ellie.SetActive(false);
            ellie.transform.position = new Vector3(0, -1.6f, 0);
            var body = ellie.AddComponent<CapsuleCollider2D>();
            body.size = new Vector2(0.5f, 0.3f);
            var reference = ellie.AddComponent<CapsuleCollider2D>();
            reference.size = new Vector2(0.5f, 0.9f);
            reference.offset = new Vector2(0, 0.3f);
            reference.enabled = false;
            var input = ellie.AddComponent<TalviNex.Input.PlayerInputController>();
            var mover = ellie.AddComponent<FixedUpdateMover>();
            ellie.AddComponent<TalviNex.ObjectParent>();
            // The sticky-hands effect: a definition found by name, of the game's kind that carries nothing but its presence.
            Resources.Unregister("StatusEffects/StickyHands");
            var sticky = StatusEffectsJob.Define<ForceSleepShieldStatusEffectDefinition>("StickyHands");
            var climber = Add<NewWallClimber>(ellie, "_inputController", input, "_rigidbody", ellie.AddComponent<Rigidbody2D>(), "_bodyCollider", body,
                "_climbingReferenceCollider", reference, "_statusEffectHandler", ellie.AddComponent<StatusEffectHandler>(), "_stickyHandsEffectDefinition", sticky);
            ellie.SetActive(true);
            mover.SetValues(3f);
            mover.EnableMovement();
            PlayerLoopRunner.RunFrames(2);
            return climber;
        }

        public static List<string> Climb(string key)
        {
            var climber = Cliff(out var area, out var entrance);
            var lines = new List<string>();
            var falls = new List<string>();
            climber.OnSlip += level => falls.Add($"slips ({level})");
            climber.OnLand += () => falls.Add("lands");
            var ellie = climber.transform;
            var body = climber.GetComponent<CapsuleCollider2D>();
            string State() { var s = $"{climber.State}, at {ellie.position.x:0.00},{ellie.position.y:0.00} z {ellie.position.z}, foot {body.size.y:0.0} high"; if (falls.Count > 0) s += "; " + string.Join(", ", falls); falls.Clear(); return s; }
            entrance.SendMessage("OnTriggerEnter2D", body);
            InputSystem.PressKey("<Keyboard>/" + key);
            PlayerLoopRunner.RunSeconds(1f);
            InputSystem.ReleaseKey("<Keyboard>/" + key);
            lines.Add($"onto the entrance holding {key}, 1 s: {State()}");
            PlayerLoopRunner.RunSeconds(0.5f);
            var fixedTime = UnityEngine.Time.fixedTime;
            var still = $"{ellie.position.x:0.00},{ellie.position.y:0.00}";
            PlayerLoopRunner.RunUntil(() => UnityEngine.Time.fixedTime > fixedTime);
            lines.Add($"let go, 0.5 s: at {still}, a physics step later at {ellie.position.x:0.00},{ellie.position.y:0.00}");
            InputSystem.PressKey("<Keyboard>/s");
            PlayerLoopRunner.RunSeconds(1f);
            InputSystem.ReleaseKey("<Keyboard>/s");
            lines.Add($"holding s 1 s: {State()}");
            InputSystem.PressKey("<Keyboard>/" + key);
            PlayerLoopRunner.RunSeconds(0.6f);
            InputSystem.ReleaseKey("<Keyboard>/" + key);
            lines.Add($"{key} again, 0.6 s: {State()}");
            float Slip() => ExecuteEvents.Execute<ISlipMessageHandler>(climber.gameObject, null, (h, _) => h.Slip()) ? 0 : -1;
            Slip();
            PlayerLoopRunner.RunSeconds(0.2f);
            lines.Add($"a slip: {State()}");
            PlayerLoopRunner.RunSeconds(2f);
            lines.Add($"2 s later: {State()}");
            ellie.position = new Vector3(0.5f, 6.1f, 0);
            climber.StartClimb(area);
            PlayerLoopRunner.RunSeconds(0.2f);
            lines.Add($"the bubble sets her on the wall high up: {State()}");
            StatusEffectUtility.Apply(climber.gameObject, "StickyHands", StatusEffect.GiverType.Potion, null, null, null);
            Slip();
            PlayerLoopRunner.RunSeconds(1f);
            lines.Add($"with sticky hands ({string.Join(", ", climber.GetComponent<StatusEffectHandler>().StatusEffects.Select(e => e.DefinitionName))}), 1 s after a slip: {State()}");
            StatusEffectUtility.Release(climber.gameObject, "StickyHands");
            Slip();
            PlayerLoopRunner.RunSeconds(3f);
            lines.Add($"3 s after a slip: {State()}");
            ellie.position = new Vector3(-0.5f, 3.1f, 0);
            climber.StartClimb(area);
            PlayerLoopRunner.RunSeconds(0.2f);
            area.gameObject.SetActive(false);
            PlayerLoopRunner.RunSeconds(3f);
            lines.Add($"set on the wall again, the wall vanishes, 3 s: {State()}");
            return lines;
        }
    }
}
