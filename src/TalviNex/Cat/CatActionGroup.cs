/*
 * A serializable list of cat actions, used as one node's neighbours.
 */
using System;
using System.Collections.Generic;
using TalviNex.Cat;

namespace TalviNex.Cat
{
    [Serializable]
    public class CatActionGroup
    {
        public List<CatActionDataAsset.CatAction> Actions = new();
    }
}
