using System.Collections;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// A presenter a system bridge drives; the bridge runs its coroutines on it.
    /// </summary>
    public interface IBridgePresenter
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void StopCoroutine(IEnumerator routine);
        void StopCoroutine(Coroutine routine);
        void StopAllCoroutines();
    }
}
