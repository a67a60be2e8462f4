// The jobs reachable from the start: `dotnet run --project player -- <job> [args]`. Each job's setup is a class beside this one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TalviNex.Player
{
    public static class Jobs
    {
        static readonly Dictionary<string, Func<string[], TextReader, TextWriter, int>> All = new Dictionary<string, Func<string[], TextReader, TextWriter, int>>
        {
            ["contenttables"] = ContentTablesJob.Run,
            ["prices"] = PricesJob.Run,
            ["reform"] = ReformJob.Run,
            ["workbench"] = WorkbenchJob.Run,
            ["catdata"] = CatDataJob.Run,
            ["props"] = PropsJob.Run,
            ["keybinding"] = KeyBindingJob.Run,
            ["targetsearch"] = TargetSearchJob.Run,
            ["itemnames"] = ItemNamesJob.Run,
            ["title"] = (args, input, output) => { TitleScene.Start(); Program.Play(input, output); return 0; },
            ["title-saved"] = TitleJobs.Saved,
            ["title-expired"] = TitleJobs.Expired,
        };

        public static IEnumerable<string> Names => All.Keys.OrderBy(k => k);

        public static int Run(string name, string[] args, TextReader input, TextWriter output)
        {
            if (!All.TryGetValue(name, out var job)) { output.WriteLine($"unknown job '{name}'; jobs: {string.Join(", ", Names)}"); return 2; }
            return job(args, input, output);
        }
    }
}
