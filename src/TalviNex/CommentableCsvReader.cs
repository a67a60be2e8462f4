/*
 * Loads a CSV file under Application.dataPath into one dictionary per data row. The first row
 * marks columns to skip with "#", the second row supplies the dictionary keys, and each later row
 * becomes an entry unless its first cell is "#"; column 0 is never stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TalviNex
{
	public static class CommentableCsvReader
	{
		/// <summary>
		/// Splits on commas followed by an even number of double quotes, so commas inside quoted
		/// text stay in their cell; the quote characters are kept.
		/// </summary>
		private static string SPLIT_RE = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";

		public static List<Dictionary<string, object>> Read(string file)
		{
			var list = new List<Dictionary<string, object>>();
			var lines = File.ReadAllLines(Application.dataPath + "/" + file);
			if (lines.Length <= 2) return list;

			var header = Regex.Split(lines[0], SPLIT_RE);
			var types = Regex.Split(lines[1], SPLIT_RE);
			for (var i = 2; i < lines.Length; i++)
			{
				var values = Regex.Split(lines[i], SPLIT_RE);
				if (values[0].Equals("#")) continue;

				var entry = new Dictionary<string, object>();
				for (var j=1; j < values.Length; j++)
				{
					if (header[j].Equals("#"))
					{
						continue;
					}

					// Each cell becomes an int if it parses as one, otherwise a float, otherwise
					// the raw string.
					if (int.TryParse(values[j], out int intValue))
					{
						entry.Add(types[j], intValue);
					}
					else if (float.TryParse(values[j], out float floatValue))
					{
						entry.Add(types[j], floatValue);
					}
					else
					{
						entry.Add(types[j], values[j]);
					}
				}

				list.Add(entry);
			}

			return list;
		}
	}
}
