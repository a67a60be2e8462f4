/*
 * Checks global variables through the job's log, then directly: it reconfigures the definitions
 * with Setup, writes values with Set, drives the saver's Save and Load, and reads the results with
 * Get.
 */
using System.IO;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class GlobalVariablesTests
    {
        [Fact]
        public void VariablesAreSeededSetThroughTasksSavedAndValidatedOnLoad()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("globalvariables", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("seeded: $0001 False, $0002 0, $0003 Sunny", text);
            // The task's display text, rich-text tags included, is printed before its result, so
            // the whole markup must match.
            Assert.Contains("+=</color> 5</b>: $0002 10; Check Global Variable <b><<color=magenta>$0002</color>> <color=white>>=</color> 10</b>: True", text);
            Assert.Contains("blackboard weather = Rain", text);
            Assert.Contains("loaded: $0001 True, $0002 10, $0003 Rain\n$0004 7", text);
        }

        [Fact]
        public void LoadDropsVariablesNoLongerUsedAndReseedsRetypedOnes()
        {
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 1), GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 1));
            GlobalVariable.Set(4, 9);
            GlobalVariable.Set(5, 9);
            // The save is taken under the first definitions. The Setup that follows then changes
            // the definitions before anything is loaded.
            GlobalVariablesJob.Run(Object.FindObjectOfType<GlobalVariableSaver>().Save());
            // The reload uses an int flagged false and a string seeded "new". Load must leave
            // Get(4) null and give Get(5) "new" instead of the saved 9. Get<int>(0) must read 0.
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 1, false), GlobalVariablesJob.Variable(GlobalVariableData.Type.String, "new"));
            GlobalVariablesJob.Run(Object.FindObjectOfType<GlobalVariableSaver>().Load());
            Assert.Null(GlobalVariable.Get(4));
            Assert.Equal("new", GlobalVariable.Get(5));
            Assert.Equal(0, GlobalVariable.Get<int>(0));
        }
    }
}
