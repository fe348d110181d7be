using System;
using System.IO;
using UnityEngine;

namespace SaveGame
{
	/// <summary>
	/// Save files on the device, under Application.persistentDataPath: file "sd" is "sd.dat".
	/// </summary>
	public class StorageUtilsImplLocal : StorageUtilsImpl
	{
		public bool Exists(String filename)
		{
			return File.Exists(BuildPath(filename));
		}

		public bool Delete(String file)
		{
			string path = BuildPath(file);
			if (!File.Exists(path))
			{
				return false;
			}
			File.Delete(path);
			return true;
		}

		/// <summary>
		/// Returns 0 when written, -1 when the write failed.
		/// </summary>
		public int WriteAllText(String file, String text)
		{
			try
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(BuildPath(file), text);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[StorageUtilsImplLocal:WriteAllText] " + e.Message);
				return -1;
			}
			return 0;
		}

		public string ReadAllText(String file)
		{
			return File.ReadAllText(BuildPath(file));
		}

		/// <summary>
		/// Last write time, in local time like the cloud's dates.
		/// </summary>
		public DateTime GetFileDate(String file)
		{
			return File.GetLastWriteTime(BuildPath(file));
		}

		public string BuildPath(string file)
		{
			return Path.Combine(Application.persistentDataPath, file + ".dat");
		}
	}
}
