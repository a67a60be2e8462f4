// The UVMP adjust counter (amount / stash / total) in its lump-sum and division forms, with the short-of-total colour.
using System.IO;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class AdjustCounterJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Counter", _ => { });
            var go = new GameObject("Counter");
            // The object stays inactive while the view and view model are wired, and is activated
            // only once both are filled. This way their enable-time code sees set fields rather
            // than empty ones.
            go.SetActive(false);
            var (topRow, bottomRow) = (UIJobs.Child(go, "TopRow"), UIJobs.Child(go, "BottomRow"));
            // A local helper that makes a named child under a row and puts a TextMeshProUGUI on
            // it. These labels are the ones the view's three label fields point at.
            TextMeshProUGUI Label(GameObject row, string name) => UIJobs.Child(row, name).AddComponent<TextMeshProUGUI>();
            var (top, bottom, total) = (Label(topRow, "Top"), Label(bottomRow, "Bottom"), Label(bottomRow, "Total"));
            // The background sprite array is empty, and disqualified red and qualified white are
            // the two colours Show tells apart.
            var view = UIJobs.Add<AdjustCounterUIView>(go, "_backgroundView", go.AddComponent<Image>(), "_backgroundSprites", new Sprite[0],
                "_layoutGroupView", go.AddComponent<HorizontalLayoutGroup>(), "_topLayoutView", topRow, "_bottomLayoutView", bottomRow, "_topAmountLabelView", top, "_bottomAmountLabelView", bottom, "_bottomTotalLabelView", total,
                "_type", AdjustCounterType.Lumpsum, "_disqualifiedColor", Color.red, "_qualifiedColor", Color.white);
            var counter = UIJobs.Add<AdjustCounterUIViewModel>(go, "_view", view);
            go.SetActive(true);
            // Reports which rows are active, the top, bottom and total texts, and whether the
            // bottom label took the red (disqualified) colour or anything else, which reads as
            // white.
            string Show() => $"rows {(topRow.activeSelf ? "top+" : "")}{(bottomRow.activeSelf ? "bottom" : "")}, top {top.text}, bottom {bottom.text} / {total.text}, {(bottom.color == Color.red ? "red" : "white")}";
            // Type is set before Total and Amount, so the lump-sum layout is in force when the
            // numbers arrive.
            counter.Type = AdjustCounterType.Lumpsum;
            counter.Total = 4;
            counter.Amount = 3;
            output.WriteLine($"lump sum 3 of 4: {Show()}");
            // 5000 against a total of 4 shows how a lump sum far over the total is drawn.
            counter.Amount = 5000;
            output.WriteLine($"lump sum 5000 of 4: {Show()}");
            // Division brings Stash into play. A stash of 4 equals the total, while a stash of 1
            // falls short of it, and the colour in the report shows the difference.
            counter.Type = AdjustCounterType.Division;
            counter.Amount = 2;
            counter.Stash = 4;
            output.WriteLine($"division 2, stash 4 of 4: {Show()}");
            counter.Stash = 1;
            output.WriteLine($"division 2, stash 1 of 4: {Show()}");
            return 0;
        }
    }
}
