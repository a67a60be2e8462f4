/*
 * Action that emits a noise through NoiseManager at most once per Second interval. It ends
 * successfully on every execution, so its tree has to run it repeatedly to keep producing noise.
 * The time of the last emission persists in _elapsedTime between runs.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using TalviNex.Creature;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Noise")]
    public class GenerateNoisePerSecond : ActionTask<EntityKindIdentifier>
    {
        public BBParameter<float> Second;
        public BBParameter<string> EntityKind;
        public BBParameter<NoiseInfo> NoiseInfo;
        public BBParameter<string> Tag;
        public BBParameter<Transform> PositionTransform;
        public BBParameter<Vector3> Position;
        public BBParameter<Location> Location;
        public BBParameter<Area> Area;

        /// <summary>
        /// Holds the Time.time of the last emission, seeded in OnInit, rather than a duration.
        /// </summary>
        private float _elapsedTime = 0;

        private string _tagValue =>
            NoiseInfo.isNoneOrNull ? Tag.value : NoiseInfo.value.Tag;

        private string _entityKindID =>
            agent == null ? EntityKind.value : agent.ID;

        private Area _location =>
            Location.isNoneOrNull ? Area.value : Location.value.Area;

        /// <summary>
        /// Position falls back in this order: a set PositionTransform, then Position unless it is
        /// unset or exactly Vector3.zero, then the agent's own position. A zero Position therefore
        /// means the agent's position is used.
        /// </summary>
        private Vector3 _position =>
            PositionTransform.isNoneOrNull == false ?
            PositionTransform.value.position :
            Position.isNoneOrNull || Position.value == Vector3.zero ?
            agent.transform.position :
            Position.value;

        protected override string info => string.Format(
            $"Generate Noise per {Second.value}({Second}) seconds."
        );

        /// <summary>
        /// Because _elapsedTime starts at init time, the first noise comes only after Second
        /// seconds have passed, not on the first execution.
        /// </summary>
        protected override string OnInit()
        {
            _elapsedTime = UnityEngine.Time.time;

            return null;
        }

        protected override void OnExecute()
        {
            // The comparison is strict. With Second 1 and the last emission at 10.0, a run at 11.0
            // emits nothing, while a run at 11.02 emits.
            if (UnityEngine.Time.time > _elapsedTime + Second.value)
            {
                _elapsedTime = UnityEngine.Time.time;
                Generate();
            }

            EndAction(true);
        }

        private void Generate()
        {
            GameplayIngredients.Manager.Get<NoiseManager>().GenerateNoise(_entityKindID, _tagValue, _position, _location);
        }
    }
}
