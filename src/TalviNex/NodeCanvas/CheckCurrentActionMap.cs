/*
 * Condition task that succeeds when the player input's currently active action map has exactly the
 * given name.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.UI;
using UnityEngine;
using UnityEngine.InputSystem.UI;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    [Description("현재 ActionMap이 어떤 상태인지 체크합니다.")]
    public class CheckCurrentActionMap : ConditionTask
    {
        public BBParameter<string> ActionMapName;

        protected override string info => $"현재 ActionMap이 '{ActionMapName}'인지 체크합니다.";

        protected override bool OnCheck()
        {
            // string.Equals here is ordinal and case-sensitive, so "Player" and "player" do not
            // match.
            return GameInputManager.PlayerInput.currentActionMap.name.Equals(ActionMapName.value);
        }
    }
}
