// Typed global variables seeded from their metadata, set and checked through the NodeCanvas
// tasks, saved, and validated on load against metadata that changed meanwhile.
using System.Collections;
using System.IO;
using GameplayIngredients;
using NodeCanvas.Framework;
using TalviNex.GlobalVariables.NodeCanvas;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Sets up the global variable manager and runs the variables through tasks, a save and a load
    /// with changed metadata.
    /// </summary>
    public static class GlobalVariablesJob
    {
        /// <summary>
        /// Builds one metadata row. The initial value goes into BoolValue, IntValue or, for any
        /// other type, StringValue.
        /// </summary>
        public static object Variable(GlobalVariableData.Type type, object initial, bool use = true) => Rows.Make<GlobalVariableMetadata>("Use", use, "InitialValue",
            Rows.Make<GlobalVariableData>("ValueType", type, type == GlobalVariableData.Type.Boolean ? "BoolValue" : type == GlobalVariableData.Type.Int ? "IntValue" : "StringValue", initial));

        /// <summary>The variables' manager prefab with its metadata: $0001 bool, $0002 int, $0003 string, then <paramref name="more"/> (and those a load reads).</summary>
        public static void Setup(params object[] more)
        {
            Boot.Start(null, null);
            // Removes a handler left by an earlier Setup before the new prefab is made, so that
            // only one handler exists. DestroyImmediate makes sure it is gone at once.
            if (Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            var bundle = new object[] { Variable(GlobalVariableData.Type.Boolean, false), Variable(GlobalVariableData.Type.Int, 0), Variable(GlobalVariableData.Type.String, "Sunny") };
            TalviNex.Player.Setup.Prefab("GlobalVariableManager", go =>
            {
                // The three defaults come before the extras, so the first extra passed becomes
                // $0004.
                Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Boot.Variables(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(bundle, more))));
                go.AddComponent<GlobalVariableSaver>();
            });
            // Reset comes after the new handler is in place, so the values are seeded from this
            // metadata.
            GlobalVariable.Reset();
        }

        public static T Task<T>(params object[] fields) where T : global::NodeCanvas.Framework.Task => (T)Rows.Make(typeof(T), fields);

        public static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            void State(string when) => output.WriteLine($"{when}: $0001 {GlobalVariable.Get(1)}, $0002 {GlobalVariable.Get(2)}, $0003 {GlobalVariable.Get(3)}");
            State("seeded");
            var agent = new GameObject("Agent").transform;
            // Adds 5 to $0002 each time. With the check at 10 or more, the first pass reads 5 and
            // false, and the second reads 10 and true.
            var add = Task<SetGlobalVariable>("Assignment", Rows.Make<GlobalVariableAssigment>("_lhsVariableId", 2, "_intAssignOperator", GlobalVariableIntAssignOperation.Operator.Add, "_intRhsValue", 5));
            var atLeast10 = Task<CheckGlobalVariable>("Comparison", Rows.Make<GlobalVariableComparison>("_lhsVariableId", 2, "_intComparison", GlobalVariableIntComparisonOperation.Operator.GreaterOrEqual, "_intComparator", 10));
            for (int i = 0; i < 2; i++)
            {
                add.Execute(agent, null);
                output.WriteLine($"{add}: $0002 {GlobalVariable.Get<int>(2)}; {atLeast10}: {atLeast10.CheckOnce(agent, null)}");
            }
            Task<SetGlobalVariable>("Assignment", Rows.Make<GlobalVariableAssigment>("_lhsVariableId", 1, "_boolRhsValue", true)).Execute(agent, null);
            var blackboard = new GameObject("Board").AddComponent<Blackboard>();
            var get = Task<GetGlobalVariable<string>>("GlobalVariableId", new BBParameter<int>(3), "SaveAs", new BBParameter<string> { name = "weather" });
            // SaveAs is given the blackboard so the task has somewhere to write "weather".
            get.SaveAs.bb = blackboard;
            // Set before the task runs, so the blackboard gets "Rain" instead of the seeded
            // "Sunny".
            GlobalVariable.Set(3, "Rain");
            get.Execute(agent, blackboard);
            output.WriteLine($"blackboard weather = {blackboard.GetVariableValue<string>("weather")}");
            // Writes a string into the int variable $0002, and the next State line prints whatever
            // the handler kept.
            GlobalVariable.Set(2, "wrong type");
            State("set");
            Run(Object.FindObjectOfType<GlobalVariableSaver>().Save());
            // A later build adds $0004 (int 7): the load keeps the saved values and seeds the new one.
            Setup(Variable(GlobalVariableData.Type.Int, 7));
            Run(Object.FindObjectOfType<GlobalVariableSaver>().Load());
            State("loaded");
            output.WriteLine($"$0004 {GlobalVariable.Get(4)}");
            return 0;
        }
    }
}
