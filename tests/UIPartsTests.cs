/*
 * Runs player jobs through Jobs.Run with scripted input lines and job arguments, then checks the
 * printed text for fragments that record the state of one prefab UI part each. Every run must exit
 * with 0 before its text is inspected. The scripted input is read one command per line, and each
 * asserted fragment starts with the command that produced it.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    /// <summary>The UI framework's prefab parts on the pages nearest them, one case a part.</summary>
    public class UIPartsTests
    {
        /// <summary>
        /// Carriage returns are stripped so that fragments written with "\n" match whatever line
        /// ending the job's writer produced.
        /// </summary>
        static string Run(string job, string input, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(input), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void HandInSlotsShowItemOrCurrencyPickTheirQuantityAndSnapIntoView()
        {
            // The eight moves walk the hand-in slots. The first "right" lands on slot 0 and the
            // second on slot 1. The downs reach slots 2 and 3 while the scroll drops from 1 to 0.5
            // to 0. Going back up, slot 2 keeps scroll 0 and only slot 1 brings it back to 0.5.
            var text = Run("delivery", "right\nright\ndown\nright\ndown\ndown\nup\nup\n", "slots")
                .Replace("Apple_Name", "Apple"); // the name's key reads "Apple" where an earlier test registered its string table
            Assert.Contains("right: selected 0, scroll 1; Apple x5, quantity 3 (weighted 3) | - x8, quantity 1 (weighted 3) | - (MoneyIcon)", text);
            Assert.Contains("right: selected 1, scroll 1; - x5, quantity 3 (weighted 3) | Apple x8, quantity 2 (weighted 6) |", text);
            Assert.Contains("down: selected 2, scroll 0.5; - x5, quantity 3 (weighted 3) | - x8, quantity 2 (weighted 6) | Money (MoneyIcon), quantity 1", text);
            Assert.Contains("down: selected 3, scroll 0; ", text);
            Assert.Contains("| Witch money (WitchMoneyIcon), quantity 1 (weighted 1)\nup: selected 2, scroll 0;", text);
            Assert.Contains("up: selected 1, scroll 0.5;", text);
        }

        [Fact]
        public void HeldCategoryKeyMovesAtOnceThenAfterTheDelayThenAtTheRepeatRate()
        {
            // Only lines containing " s: main category " are category moves. Each one begins with
            // its time in seconds, which At reads with the invariant culture so the decimal point
            // parses under any locale.
            var lines = Run("catalog", "hold e\nwait 0.6\nlet e\nq\n", "keys").Split('\n');
            var moves = System.Array.FindAll(lines, l => l.Contains(" s: main category "));
            double At(int i) => double.Parse(moves[i].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
            Assert.EndsWith("Right -> tab 1; slots [Table 0/1, Vase 0/1, Rug 0/1, Clock 0/1 / Oak 0/1, -, -, - / -, -, -, -]", moves[0]);
            Assert.Contains("Right -> tab 2; slots [-, -, -, -", moves[1]);
            // The first move comes on the press, the second 0.5 to 0.55 s later, and the rest 0.1
            // to 0.13 s apart. Every middle move must stay on tab 2.
            Assert.InRange(At(1) - At(0), 0.5, 0.55);
            Assert.InRange(At(2) - At(1), 0.1, 0.13);
            Assert.EndsWith("Left -> tab 1; slots [Table 0/1, Vase 0/1, Rug 0/1, Clock 0/1 / Oak 0/1, -, -, - / -, -, -, -]", moves[^1]);
            Assert.All(moves[1..^1], m => Assert.Contains("Right -> tab 2", m));
        }

        [Fact]
        public void NestedCanvasesTakeTheRootCanvasOrderPlusTheirOwnOnAwakeOrFindTheRootOnEnable()
        {
            // The dimmer at 99 and the window at 101 sit one below and one above the root popup
            // canvas's 100, each with override sorting on.
            Assert.Contains("sorting orders: popup canvas 100, its dimmer 99 (override True), the popup's window 101 (override True)\n", Run("popup", ""));
        }

        [Fact]
        public void ItemNameMarqueeCentresAFittingNameAndSlidesALongerOneBetweenItsPauses()
        {
            // The name Plum fits and is centred. The longer Honey name slides through offsets 0,
            // 4.5, 10 and back to 0 at the listed times.
            Assert.Contains("name marquee: Plum x 4; Down -> 4 (Honey, stamina 6): slid 0 4.5 10 0 (at 1, 2.25, 3.5, 5 s)\n", Run("itemgrid", ""));
        }

        [Fact]
        public void NameTagPastTheViewEdgesIsKeptInsideTheFollowCameraViewWithItsMargin()
        {
            // The tag is placed at (12, 4.8), outside the 22.22 by 10 view around the player, and
            // must come back to (8.61, 4) inside it.
            Assert.Contains("name tag set at (12, 4.8) over the player, view 22.22 x 10 around it: kept at 8.61, 4\n", Run("camera", ""));
        }
    }
}
