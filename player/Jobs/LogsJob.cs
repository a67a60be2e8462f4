// The analytics schemas: one event of every Log_* schema built with sample values (as its callers build
// them) and written through the log manager, which prints each as a JSON line and, on a save, files them per schema
// under the save's log folder.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class LogsJob
    {
        /// <summary>
        /// Picks a value for each constructor parameter by name and then by type: "timestamp" in
        /// any case a fixed string, gameTime null, strings the parameter's own name, integers the
        /// name's length ("count" gives 5), floats 1.5, bools true, other structs their default,
        /// and all other references null.
        /// </summary>
        static object Sample(Type type, string name)
        {
            if (name.ToLowerInvariant() == "timestamp") return "2026-01-01T09:00:00";
            if (name == "gameTime") return null;
            if (type == typeof(string)) return name;
            if (type == typeof(int) || type == typeof(long)) return Convert.ChangeType(name.Length, type);
            if (type == typeof(float) || type == typeof(double)) return Convert.ChangeType(1.5, type);
            if (type == typeof(bool)) return true;
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public static ILogSchema Build(Type schema)
        {
            // The constructor with the most parameters is used; OrderByDescending is stable, so a
            // tie goes to the one listed first.
            var ctor = schema.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return (ILogSchema)ctor.Invoke(ctor.GetParameters().Select(p => Sample(p.ParameterType, p.Name)).ToArray());
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start(null, null);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 21, 30, 0));
            // Every concrete Log_ type implementing ILogSchema in the game's assembly, sorted by
            // name so the output order is fixed.
            var schemas = Boot.Game.GetTypes().Where(t => t.Name.StartsWith("Log_") && typeof(ILogSchema).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name).ToList();
            var lines = new System.Collections.Generic.List<string>();
            // The ID field, along with the comma in front of it, is cut from each JSON line, so
            // the printed lines do not change with the generated ID.
            Action<ILogSchema> written = log => lines.Add(Regex.Replace(JsonlLogWriter.ConvertToJsonLine(log), ",?\"ID\":\"[^\"]*\"", ""));
            LogManager.OnLogWritten += written;
            foreach (var schema in schemas) LogManager.Write(Build(schema));
            // Unsubscribed before printing, so writes made later in the process add nothing to
            // lines.
            LogManager.OnLogWritten -= written;
            foreach (var line in lines) output.WriteLine(line);
            var saveID = "5a7e0001-0000-0000-0000-000000000000";
            LogManager.SaveInGameLogs(saveID);
            // The save's log folder is named after the first eight characters of the save ID.
            var folder = Path.Combine(LogManager.InGameLogPendingPath, saveID.Substring(0, 8));
            // A missing folder counts as zero files rather than failing.
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.jsonl").Select(Path.GetFileName).OrderBy(f => f).ToArray() : new string[0];
            output.WriteLine($"{schemas.Count} schemas written; saved in-game logs: {files.Length} files ({string.Join(", ", files.Take(3))}, ...)");
            return 0;
        }
    }
}
