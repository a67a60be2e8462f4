/*
 * Upgrades ES3 save data by running version-tagged migration scripts that are found through
 * reflection when the game starts. Initialize runs at SubsystemRegistration, before Register at
 * BeforeSceneLoad, so the groups already exist when the loader hook fires. On each load, Migration
 * loads the data into a separate "migration" location, checks its stored version and runs every
 * newer group in order. It then copies the result into the default settings and deletes the
 * temporary file.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace TalviNex
{
	public static class SaveMigration
	{
		public const string MinimumVersion = "2.5.0.0";

		private const string _migrationSettingsPath = "migration";
		/// <summary>
		/// Sorted by SaveVersion's comparison, so iterating it applies groups from oldest to
		/// newest.
		/// </summary>
		private static SortedList<SaveVersion, MigrationGroup> _migrationGroups;
		/// <summary>
		/// Maps each version string to a single SaveVersion instance, so repeated strings reuse the
		/// same object.
		/// </summary>
		private static Dictionary<string, SaveVersion> _saveVersionCache;

		public static event Action OnMigratingStart;
		public static event Action OnMigratingCompleted;

		/// <summary>
		/// This is always true, so the suffix filter in Migrate runs only when a caller passes
		/// suffixCompatibility as false.
		/// </summary>
		public static bool DifferentSuffixCompatibility => true;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void Initialize()
		{
			// Keeps non-abstract classes that implement IMigrationScript and lack
			// IgnoreMigrationAttribute. Assemblies whose full name contains "Migration.Tests" are
			// skipped.
			var migrationScriptTypes = FindTypes<IMigrationScript>(AssemblyCondition, TypeCondition);
			LoadMigrationScripts(migrationScriptTypes);

			static bool AssemblyCondition(System.Reflection.Assembly assembly) => !assembly.FullName.Contains("Migration.Tests");

			static bool TypeCondition(Type type)
			{
				bool smallCondition = type.IsClass && !type.IsAbstract;
				bool ignoreCondition = type.GetCustomAttribute<IgnoreMigrationAttribute>() != null;

				return smallCondition && !ignoreCondition;
			}
		}

		private static void LoadMigrationScripts(IEnumerable<Type> migrationScriptTypes)
		{
			_migrationGroups = new SortedList<SaveVersion, MigrationGroup>();
			_saveVersionCache = new Dictionary<string, SaveVersion>();

			// Each type is built with its parameterless constructor, and OfType drops any instance
			// that is not an IMigrationScript.
			CreateMigrationGroups(migrationScriptTypes.Select(Activator.CreateInstance).OfType<IMigrationScript>());
		}

		private static void CreateMigrationGroups(IEnumerable<IMigrationScript> scripts)
		{
			foreach (var script in scripts)
			{
				var saveVersion = GetOrCreateSaveVersion(script.Version);
				// Scripts that declare the same version string share one group.
				if (_migrationGroups.TryGetValue(saveVersion, out var value) == false)
				{
					value = new MigrationGroup(saveVersion);
					_migrationGroups.Add(saveVersion, value);
				}

				value.Add(script);
			}
		}

		private static SaveVersion GetOrCreateSaveVersion(string versionString)
		{
			if (_saveVersionCache.TryGetValue(versionString, out var version) == false)
			{
				version = new SaveVersion(versionString);
				_saveVersionCache.Add(versionString, version);
			}

			return version;
		}

		private static IEnumerable<Type> FindTypes<T>(Func<System.Reflection.Assembly, bool> assemblyCondition = null, Func<Type, bool> typeCondition = null)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(asm => assemblyCondition?.Invoke(asm) ?? true)
				.SelectMany(s => s.GetTypes())
				.Where(x => typeof(T).IsAssignableFrom(x) && (typeCondition?.Invoke(x) ?? true));
		}

		/// <summary>
		/// Returns false only when the version key is missing or the save is below the minimum. A
		/// save with no newer groups still returns true.
		/// </summary>
		public static bool Migrate(ES3Settings settings, bool ignoreMinimumVersion = false, bool? suffixCompatibility = null)
		{
			if (ES3.KeyExists("System_SavedGameVersion", settings) == false)
			{
				Debug.LogWarning("[Migration] 세이브 파일에 버전 데이터가 없습니다! 세이브 마이그레이션이 진행되지 않습니다.");
				return false;
			}

			var originVersionString = ES3.Load<string>("System_SavedGameVersion", settings);
			var originVersion = GetOrCreateSaveVersion(originVersionString);
			var minimumVersion = GetOrCreateSaveVersion(MinimumVersion);
			if (ignoreMinimumVersion == false && originVersion < minimumVersion)
			{
				Debug.LogWarning($"[Migration] <version={originVersion}>은 현재 최소 요구 버전 <version={minimumVersion}> 보다 낮습니다! 세이브 마이그레이션이 진행되지 않습니다.");
				return false;
			}

			var migrationGroups = (IEnumerable<KeyValuePair<SaveVersion, MigrationGroup>>)_migrationGroups;
			// With the default null, the condition becomes (true && false), which is false, so
			// every group stays eligible. Passing false keeps only groups whose suffix equals the
			// save's suffix.
			if (suffixCompatibility == false || (suffixCompatibility != true && DifferentSuffixCompatibility == false))
			{
				migrationGroups = migrationGroups
					.GroupBy(x => x.Key.Suffix)
					.Where(x => x.Key == originVersion.Suffix)
					.SelectMany(x => x);
			}

			Debug.Log($"[Migration] START Migration <{originVersion}>");

			var resultVersion = originVersion;
			// Only groups strictly newer than the save run. Each group's returned version feeds
			// the next group, and the last one is logged.
			foreach (var value in migrationGroups.Where(x => x.Key > originVersion))
			{
				resultVersion = value.Value.Migrate(settings, resultVersion);
			}

			Debug.Log($"[Migration] FINISH Migration <{resultVersion}>");

			return true;
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void Register()
		{
			GameplayIngredients.Manager.Get<SavedGameLoader>().OnBeforeLoadingStart += Migration;
		}

		private static IEnumerator Migration(SavedDataSource data)
		{
			var migrationSettings = ES3SettingsCache.Get(_migrationSettingsPath);
			// The data is loaded into the separate migration location first, so migrations work on
			// that copy rather than on the default file.
			yield return SavedDataLoaderFromDataSource.LoadSavedData(data, _migrationSettingsPath);

			var isMigrationTarget = IsMigrationTarget(migrationSettings);
			if (isMigrationTarget)
			{
				OnMigratingStart?.Invoke();
				// Waits one frame after the start event, before the synchronous Migrate call.
				yield return null;
				Migrate(migrationSettings);
			}

			// This runs whether or not migration happened, so the default location always receives
			// the loaded data before the temporary file is removed.
			ES3.SaveRaw(ES3.LoadRawBytes(ES3SettingsCache.Get(_migrationSettingsPath)), ES3SettingsCache.Default);
			ES3.DeleteFile(migrationSettings);

			if (isMigrationTarget)
			{
				OnMigratingCompleted?.Invoke();
			}
		}

		/// <summary>
		/// Repeats Migrate's checks without the ignore or suffix options, and also requires at
		/// least one group newer than the save.
		/// </summary>
		private static bool IsMigrationTarget(ES3Settings settings)
		{
			if (ES3.KeyExists("System_SavedGameVersion", settings) == false)
			{
				Debug.LogWarning("[Migration] 세이브 파일에 버전 데이터가 없습니다! 세이브 마이그레이션이 진행되지 않습니다.");
				return false;
			}

			var originVersionString = ES3.Load<string>("System_SavedGameVersion", settings);
			var originVersion = GetOrCreateSaveVersion(originVersionString);
			var minimumVersion = GetOrCreateSaveVersion(MinimumVersion);
			if (originVersion < minimumVersion)
			{
				Debug.LogWarning($"[Migration] <version={originVersion}>은 현재 최소 요구 버전 <version={minimumVersion}> 보다 낮습니다! 세이브 마이그레이션이 진행되지 않습니다.");
				return false;
			}

			return _migrationGroups.Any(x => x.Key > originVersion);
		}
	}
}
