/*
 * Keeps a string ID on a Unity component, serialized with the object, readable through ID and
 * replaced by SetID.
 */
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
namespace TalviNex
{
    public class ObjectIdentifier : MonoBehaviour
    {
        [SerializeField]
        [CreatureIDAttribute(isAllowedToModify: false)]
        protected string _ID = string.Empty;
        public string ID => _ID;


        #region Functions:
        /// <summary>
        /// Stores the given value as is, including null or empty.
        /// </summary>
        public void SetID(string id)
        {
            _ID =
            id;
        }
        #endregion
    }
}
