// Stands in for the DeltaDNA analytics SDK (namespace DeltaDNA: DDNA, GameEvent, ClientInfo). Plain
// stand-in written from the game's calls: the user ID is made once and kept in PlayerPrefs, ClientInfo
// comes from SystemInfo, and RecordEvent writes the event to the log (Debug.Log) instead of sending it.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace DeltaDNA
{
	public class DDNA
	{
		private const string UserIdKey = "DDSDK_USER_ID";

		private static readonly DDNA _instance = new DDNA();

		public static DDNA Instance
		{
			get { return _instance; }
		}

		/// <summary>This player's analytics ID: a new GUID the first time, then the one kept in PlayerPrefs.</summary>
		public string UserID
		{
			get
			{
				string userId = PlayerPrefs.GetString(UserIdKey, string.Empty);
				if (userId.Length == 0)
				{
					userId = Guid.NewGuid().ToString();
					PlayerPrefs.SetString(UserIdKey, userId);
					PlayerPrefs.Save();
				}
				return userId;
			}
		}

		/// <summary>Writes the event, with the user and its parameters, to the log.</summary>
		public void RecordEvent(GameEvent gameEvent)
		{
			Debug.Log("[DDNA] " + UserID + " " + gameEvent);
		}
	}

	/// <summary>An analytics event: a name and its parameters (values, lists or nested dictionaries).</summary>
	public class GameEvent
	{
		private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

		public GameEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public GameEvent AddParam(string key, object value)
		{
			_parameters[key] = value;
			return this;
		}

		/// <summary>The event as JSON: {"eventName":…,"eventParams":{…}}.</summary>
		public override string ToString()
		{
			return JsonSerializer.Serialize(new { eventName = Name, eventParams = _parameters });
		}
	}

	/// <summary>The device, as the analytics report it, from SystemInfo.</summary>
	public static class ClientInfo
	{
		public static string DeviceName
		{
			get { return SystemInfo.deviceModel; }
		}

		/// <summary>The operating system's name: SystemInfo.operatingSystem up to its version number.</summary>
		public static string OperatingSystem
		{
			get
			{
				string system = SystemInfo.operatingSystem;
				int version = VersionStart(system);
				return (version < 0 ? system : system.Substring(0, version)).Trim();
			}
		}

		/// <summary>The version number in SystemInfo.operatingSystem (its first word starting with a digit); empty if none.</summary>
		public static string OperatingSystemVersion
		{
			get
			{
				string system = SystemInfo.operatingSystem;
				int version = VersionStart(system);
				if (version < 0)
				{
					return string.Empty;
				}
				int end = system.IndexOf(' ', version);
				return end < 0 ? system.Substring(version) : system.Substring(version, end - version);
			}
		}

		private static int VersionStart(string system)
		{
			for (int i = 0; i < system.Length; i++)
			{
				if (char.IsDigit(system[i]) && (i == 0 || system[i - 1] == ' '))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
