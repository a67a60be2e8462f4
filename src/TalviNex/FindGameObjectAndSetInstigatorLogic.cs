/*
 * Finds a scene object by tag, name or both, then runs the success chain with that object as the
 * instigator. If nothing matches, it runs the fail chain.
 */
using GameplayIngredients;
using GameplayIngredients.Logic;
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex
{
    [AddComponentMenu("Gameplay Ingredients/GameObject/Find GameObject by Tag | Name And Set as Instigator Logic")]
    [Callable("Game Objects", CallableAttribute.LogicUnderlineIconPath)]
    public class FindGameObjectAndSetInstigatorLogic : LogicBase
    {
        /// <summary>
        /// These are flags, so Tag | Name (value 3) requires both to match. A value of 0 selects
        /// neither mode and is reported as an error.
        /// </summary>
        [Flags]
        public enum FindMode
        {
            Tag = 1 << 0,
            Name = 1 << 1,
        }

        public Callable[] OnFindSuccess;
        public Callable[] OnFindFail;

        public FindMode Mode;
        public string TagToFind;
        public string NameToFind;

        private void OnValidate()
        {
            if (Mode == 0)
            {
                Debug.LogError($"Find Mode가 Nothing으로 설정되어 있으며, 정상 작동하지 않게 됩니다.", gameObject);
            }
        }

        public override void Execute(GameObject instigator = null)
        {
            // The incoming instigator is discarded and replaced by the search result.
            instigator = FindGameObject();

            if (instigator != null)
            {
                Callable.Call(OnFindSuccess, instigator);
                return;
            }


            // The fail chain is called without an instigator.
            Callable.Call(OnFindFail);
        }

        private GameObject FindGameObject()
        {
            GameObject findObject;

            // The combined check must come first, because HasFlag(Tag) is also true when Mode is 3
            // and would skip the name match.
            if (Mode.HasFlag(FindMode.Tag | FindMode.Name))
            {
                findObject = FindWithTagAndName();
            }
            else if (Mode.HasFlag(FindMode.Tag))
            {
                findObject = FindWithOnlyTag();
            }
            else if (Mode.HasFlag(FindMode.Name))
            {
                findObject = FindWithOnlyName();
            }
            else
            {
                Debug.LogError($"Find Mode가 Nothing으로 설정되어 있으며, 정상 작동하지 않게 됩니다.");
                findObject = null;
            }

            return findObject;
        }

        private GameObject FindWithOnlyName()
        {
            return GameObject.Find(NameToFind);
        }

        private GameObject FindWithOnlyTag()
        {
            return GameObject.FindWithTag(TagToFind);
        }

        private GameObject FindWithTagAndName()
        {
            // Only active objects carrying the tag are searched. The first one whose name equals
            // NameToFind is returned, or null if none does.
            var objects = GameObject.FindGameObjectsWithTag(TagToFind);

            return Array.Find(objects, element => element.name == NameToFind);
        }
    }
}
