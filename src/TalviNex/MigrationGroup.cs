/*
 * Collects the migration scripts for one save version and runs them in order of their
 * MigrationOrder value, lowest first. It then returns that version as the new current one.
 */
using System.Collections.Generic;
using System.Reflection;
using ES3Internal;
using UnityEngine;

namespace TalviNex
{
    internal class MigrationGroup
    {
        private readonly SaveVersion _version;

        private readonly List<(int order, IMigrationScript script)> _scripts =
            new List<(int order, IMigrationScript script)>();

        public MigrationGroup(SaveVersion version)
        {
            _version = version;
        }

        public void Add(IMigrationScript script)
        {
            // Scripts without the attribute get order 0.
            var order = script.GetType().GetCustomAttribute<MigrationOrderAttribute>()?.Order ?? 0;
            _scripts.Add((order, script));
        }

        public SaveVersion Migrate(ES3Settings settings, SaveVersion migrationTargetVersion)
        {
            // List.Sort is unstable, so scripts with equal order may run in any relative order.
            _scripts.Sort((x, y) => x.order.CompareTo(y.order));

            Debug.Log($"[Migration] {migrationTargetVersion}\t->\t{_version}");
            foreach (var (order, script) in _scripts)
                script.OnMigrate(settings);

            return _version;
        }
    }
}
