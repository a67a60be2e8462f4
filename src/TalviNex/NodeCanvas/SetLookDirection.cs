/*
 * Action task that turns one of eight directions into a 2D vector and writes its components to the
 * agent Animator's Look X and Look Y floats, ending immediately.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    [Description("agent(Animator)의 Look X, Look Y 값을 지정된 방향으로 설정합니다.")]
    public class SetLookDirection : ActionTask<Animator> {
        /// <summary>
        /// The parameter names are hashed once per type, so each SetFloat call skips the string
        /// lookup.
        /// </summary>
        static readonly int _lookXProperty = Animator.StringToHash("Look X");
        static readonly int _lookYProperty = Animator.StringToHash("Look Y");
        public enum LookDirection {
            Left,
            Right,
            Up,
            Down,
            LeftUp,
            RightUp,
            LeftDown,
            RightDown,
        }

        public BBParameter<LookDirection> Direction;
        protected override string info { get { return $"{agentInfo}이(가) <b>{(Direction.isNoneOrNull ? "x" : Direction.ShowMostUsefulBBParameterInfo())}</b> 방향을 보게 합니다."; } }
        protected override void OnExecute() {
            Vector2 direction = GetDirectionVector(Direction.value);
            // Both floats are written every run, so an earlier diagonal leaves no stale component
            // behind.
            agent.SetFloat(_lookXProperty, direction.x);
            agent.SetFloat(_lookYProperty, direction.y);
            EndAction(true);
        }

        public static Vector2 GetDirectionVector(LookDirection direction) {
            // Diagonals are normalized to length 1, e.g. LeftUp gives about (-0.707, 0.707); any
            // value outside the eight cases gives (0, 0).
            return direction switch {
                LookDirection.Left => Vector2.left,
                LookDirection.Right => Vector2.right,
                LookDirection.Up => Vector2.up,
                LookDirection.Down => Vector2.down,
                LookDirection.LeftUp => (Vector2.left + Vector2.up).normalized,
                LookDirection.RightUp => (Vector2.right + Vector2.up).normalized,
                LookDirection.LeftDown => (Vector2.left + Vector2.down).normalized,
                LookDirection.RightDown => (Vector2.right + Vector2.down).normalized,
                _ => Vector2.zero,
            };
        }
    }
}
