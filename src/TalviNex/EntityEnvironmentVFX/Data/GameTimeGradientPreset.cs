/*
 * Holds day, night and all-time gradients and matching textures as a project asset. A
 * GameTimeGradientType picks which texture to return.
 */
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.Data
{
    public enum GameTimeGradientType
    {
        DayTime,
        NightTime,
        AllTime,
    }

    [CreateAssetMenu(menuName = "TalviNex/Graphics/GameTimeGradientPreset", order = 100)]
    public class GameTimeGradientPreset : ScriptableObject
    {
        [field: SerializeField]
        public Gradient DayTimeGradient { get; private set; }

        [field: SerializeField]
        public Gradient NightTimeGradient { get; private set; }

        [field: SerializeField]
        public Gradient AllTimeGradient { get; private set; }

        [field: SerializeField]
        public Texture DayTimeTexture { get; private set; }
        
        [field: SerializeField]
        public Texture NightTimeTexture { get; private set; }
        
        [field: SerializeField]
        public Texture AllTimeTexture { get; private set; }

        /// <summary>
        /// NightTime and AllTime map to their own textures. DayTime, and any other value cast into
        /// the enum, fall through to DayTimeTexture. The gradients are not used here.
        /// </summary>
        public Texture GetTextureByType(GameTimeGradientType type)
            => type switch
            {
                GameTimeGradientType.NightTime => NightTimeTexture,
                GameTimeGradientType.AllTime => AllTimeTexture,
                _ => DayTimeTexture,
            };
    }
}
