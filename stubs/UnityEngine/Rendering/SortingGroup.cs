// Stand-in for UnityEngine.Rendering.SortingGroup (Unity 2D sorting): sorting layer and order kept.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get; set; }
        public bool sortAtRoot { get; set; }
        public static void UpdateAllSortingGroups() { }
    }
}
