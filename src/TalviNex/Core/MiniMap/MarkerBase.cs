using UnityEngine;

namespace TalviNex.Core.MiniMap
{
    /// <summary>
    /// A scene object with a minimap marker; it is listed in MarkableObjectRegister while enabled.
    /// </summary>
    public abstract class MarkerBase : MonoBehaviour, IMarkable
    {
        public abstract bool IsActivated { get; }
        public abstract MarkerIconData IconData { get; }
        public abstract MarkerCategory Category { get; }

        protected virtual void OnEnable()
        {
            MarkableObjectRegister.Register(this);
        }

        protected virtual void OnDisable()
        {
            MarkableObjectRegister.Unregister(this);
        }
    }
}
