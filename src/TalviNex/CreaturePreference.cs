using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Makes an object something creatures perceive and care about: what kind of thing it is for them and how
    /// easily it is noticed (exposure). Enabled ones are listed for the RecognitionControllers.
    /// </summary>
    public class CreaturePreference : MonoBehaviour
    {
        public enum TypeFilter
        {
            All,
            /// <summary>What creatures leave behind.</summary>
            ByProduct,
            /// <summary>Something that lures creatures away.</summary>
            Inducer,
            Player,
            /// <summary>Something that lures creatures to it.</summary>
            Board,
        }

        private static readonly List<CreaturePreference> _active = new List<CreaturePreference>();

        [SerializeField] private TypeFilter _type = TypeFilter.ByProduct;
        [SerializeField] private string _creatureID;
        [SerializeField, Min(0f)] private float _exposure = 1f;

        public static IReadOnlyList<CreaturePreference> Active => _active;

        public TypeFilter Type => _type;

        public string CreatureID
        {
            get
            {
                if (!string.IsNullOrEmpty(_creatureID))
                    return _creatureID;

                var identifier = GetComponentInParent<ObjectIdentifier>();
                return identifier != null ? identifier.ID : name;
            }
        }

        public float Exposure
        {
            get => _exposure;
            set => _exposure = Mathf.Max(0f, value);
        }

        public bool IsMatch(TypeFilter filter) => filter == TypeFilter.All || filter == _type;

        private void OnEnable()
        {
            _active.Add(this);
        }

        private void OnDisable()
        {
            _active.Remove(this);
        }
    }
}
