/*
 * Connects a Drawable's completion-finish event to a configurable completion action, plus an extra
 * UnityEvent for unique creatures. The wiring happens once in Start and is never removed, and it
 * is skipped entirely when no Drawable is found or when its identifier is not an entity kind.
 */
using TalviNex.Creature;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class DrawableCompleteActionRunner : MonoBehaviour
    {
        [SerializeField] private Drawable _drawable;
        
        [SerializeReference, SubclassSelector]
        private IDrawingCompleteAction _action = new UnlockEncyclopediaDrawingTargetAction();
        

        [FormerlySerializedAs("_drawUniqueCreature")] [SerializeField]
        private UnityEvent<string> _onDrawUniqueCreature;

        private void Start()
        {
            if (_drawable == null)
            {
                _drawable = GetComponent<Drawable>();
            }

            if (!_drawable)
            {
                return;
            }
            var identifier = _drawable.EntityKindIdentifier;
            if (identifier == null)
            {
                return;
            }
            
            _drawable.DrawingCompleteFinishEvent += _action.Execute;
            // Unique-rarity entities get both the action and this event, each receiving the target
            // id.
            if (identifier.RarityType == EntityRarityType.Unique)
            {
                _drawable.DrawingCompleteFinishEvent += _onDrawUniqueCreature.Invoke;
            }
        }
    }
}
