using System;
using System.Collections;
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace TalviNex.Core.Reform
{
    /// <summary>
    /// What the reform page (ReformUISystemBridge) opens with: the item to reform, the effects to play after a
    /// colour or type reform, and whom to tell what came out (null when nothing was reformed).
    /// </summary>
    public class ReformUISystemBridgeData : IUIData
    {
        public ItemInfo ItemInfo;
        public Action<ItemInfo?> ExitCallback;
        public IEnumerator ColorReformEffectSequenceCoroutine;
        public IEnumerator BroomStickReformEffectSequenceCoroutine;
    }
}
