/*
 * Action that emits one noise through the NoiseManager from GameplayIngredients.Manager and then
 * ends successfully. Each argument is resolved from a primary blackboard source, or from a
 * fallback when that source is not set.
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
    public class GenerateNoise : ActionTask<EntityKindIdentifier>
    {
        public BBParameter<string> EntityKind;
        public BBParameter<NoiseInfo> NoiseInfo;
        public BBParameter<string> Tag;
        public BBParameter<Transform> PositionTransform;
        public BBParameter<Vector3> Position;
        public BBParameter<Location> Location;
        public BBParameter<Area> Area;

        /// <summary>
        /// A set NoiseInfo supplies the tag; otherwise the plain Tag parameter is used.
        /// </summary>
        private string _tagValue =>
            NoiseInfo.isNoneOrNull ? Tag.value : NoiseInfo.value.Tag;

        /// <summary>
        /// With no EntityKindIdentifier agent, the EntityKind string is used instead of the agent's
        /// ID.
        /// </summary>
        private string _entityKindID =>
            agent == null ? EntityKind.value : agent.ID;

        private Vector3 _position =>
            PositionTransform.isNoneOrNull ? Position.value : PositionTransform.value.position;

        /// <summary>
        /// A set Location supplies its Area; otherwise the Area parameter is used directly.
        /// </summary>
        private Area _location =>
            Location.isNoneOrNull ? Area.value : Location.value.Area;

        protected override void OnExecute()
        {
            Generate();
            EndAction(true);
        }

        private void Generate()
        {
            GameplayIngredients.Manager.Get<NoiseManager>().GenerateNoise(_entityKindID, _tagValue, _position, _location);
        }
    }
}
