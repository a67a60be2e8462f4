/*
 * Contract for a title-menu entry: a localized name, an active flag, and start and exit callbacks
 * returned as iterators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Localization;

namespace TalviNex
{
    public interface ITitleMenuAction
    {
        LocalizedString MenuName { get; }
        bool IsActive { get; }

        IEnumerator StartCallback(List<string> files);
        IEnumerator ExitCallback();
    }
}
