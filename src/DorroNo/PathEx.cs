/*
 * Maps resource file names, extension included, to Resources.Load paths. In the editor,
 * UpdatePathMetadata scans every folder named Resources under the data path and writes the map as
 * JSON. At run time, Load reads that JSON back into the same static dictionary that Lookup and the
 * Find*Path helpers query. Load or EditorModeInitialize must run before any lookup, because the
 * dictionary starts out null.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;
using System.Diagnostics;

namespace DorroNo
{
	public static class PathEx
	{
		#region Public methods

		/// <summary>
		/// Conditional drops calls to this method unless UNITY_EDITOR is defined where the call is
		/// made, and the map is only built once.
		/// </summary>
		[Conditional("UNITY_EDITOR")]
		public static void EditorModeInitialize()
		{
			if (mResourcePathMetadata == null)
			{
				mResourcePathMetadata = new Dictionary<string, string>();
				UpdatePathMetadata();
			}
		}

		private static void LogError(string format, params object[] args)
		{
		}

		public static void Load()
		{
			if (mResourcePathMetadata == null)
			{
				mResourcePathMetadata = new Dictionary<string, string>();
			}
			else
			{
				mResourcePathMetadata.Clear();
			}

			// Resources.Load takes a path without extension, so this name finds the
			// "PathMetaData.json.txt" file that UpdatePathMetadata writes.
			TextAsset asset = Resources.Load<TextAsset>(TargetName);

			if (asset != null)
			{
				// The deserialized dictionary replaces the cleared one. If no asset is found, the
				// map stays empty and every Lookup returns null.
				mResourcePathMetadata = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
			}
			else
			{
				LogError("'{0}' File not found. Run 'Tools > Pathmaker - Generate'", TargetName);
			}
		}

		public static string Lookup(string nameWithExtension)
		{
			if (string.IsNullOrEmpty(nameWithExtension))
				return null;

			if (mResourcePathMetadata.ContainsKey(nameWithExtension))
			{
				return mResourcePathMetadata[nameWithExtension];
			}

			return null;
		}

		public static string FindPrefabPath(string name)
		{
			return Lookup(name + ".prefab");
		}

		public static string FindImagePath(string name)
		{
			return Lookup(name + ".png");
		}

		public static string FindMaterialPath(string name)
		{
			return Lookup(name + ".mat");
		}

		public static string ToUnixPath(string path)
		{
			return path.Replace('\\', '/');
		}
		#endregion
		public static readonly string TargetDir = Application.dataPath + "/1.Project/Resources/";
		public static readonly string TargetName = "PathMetaData.json";
		/// <summary>
		/// Checked against Path.GetExtension, which includes the dot; the match is case-sensitive.
		/// </summary>
		static readonly HashSet<string> mIgnoreExtensionSet = new HashSet<string>
		{
			".meta", ".shader", ".asset"
		};

		static Dictionary<string, string> mResourcePathMetadata;

		#region Editor methods

		public static void UpdatePathMetadata()
		{
			Profiler profiler = Profiler.Start("UpdatePathMetadata");

			mResourcePathMetadata.Clear();

			// find all directories
			string[] directories = Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories);
			// iterate through each directory
			foreach (string directory in directories)
			{
				// find all the files in the directory and its sub directories
				string[] filesInDirectory = Directory.GetFiles(directory, "*.*", SearchOption.AllDirectories);
				// iterate through each file
				foreach (string file in filesInDirectory)
				{
					if (mIgnoreExtensionSet.Contains(Path.GetExtension(file)))
						continue;

					// remove the working directory from the file name so it can be used in the Resource.Load method
					string filePath = ToUnixPath(file.Remove(0, directory.Length));
					string fileName = Path.GetFileName(file);

					// Ignore filename started with '.'
					if (fileName.StartsWith("."))
						continue;

					// Keys are bare file names, so the same name in two Resources folders stops
					// the scan before any JSON is written.
					if (mResourcePathMetadata.ContainsKey(fileName))
					{
						Log.Error("Aborted. Make path error:\n\t{0}\n\t{1}", mResourcePathMetadata[fileName], file);
						return;
					}

					// For example, Assets/Art/Resources/UI/Icon.png gives filePath "/UI/Icon.png",
					// which ends up as key "Icon.png" with value "UI/Icon".
					var resourcePath = filePath.Trim('/');
					string extension = Path.GetExtension(file);
					resourcePath = resourcePath.Substring(0, resourcePath.Length - extension.Length);

					// insert into the dictionary
					// resourcePath, 확장가가 포함된 파일명
					mResourcePathMetadata.Add(Path.GetFileName(file), resourcePath);
				}
			}

			{
				string json = JsonConvert.SerializeObject(mResourcePathMetadata, Formatting.Indented);
				Directory.CreateDirectory(TargetDir);
				string fileName = Path.Combine(TargetDir, TargetName + ".txt");
				File.WriteAllText(fileName, json);
				Log.Trace("Path updated, '{0}'", ToUnixPath(fileName));

				profiler.StopAndReport();
			}
		}
		#endregion
	}
}
