/*
 * Builds the Text Animator global database when this component awakes.
 */
using Febucci.UI.Core;
using UnityEngine;

namespace TalviNex {
    public class TextAnimatorDatabaseInitializer : MonoBehaviour {

        void Awake() {
            TAnimBuilder.InitializeGlobalDatabase();
        }
    }
}
