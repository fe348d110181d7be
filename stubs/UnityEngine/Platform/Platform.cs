// Stands in for the Unity engine: the device and platform services the game touches (SystemInfo,
// Handheld, WWW.EscapeURL, TextEditor with GUIUtility's clipboard, and Social with its
// UnityEngine.SocialPlatforms interfaces). The device is the machine this runs on; there is no
// vibrator, and the default social platform has a local user who is not signed in.
using System;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }

		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	public static class Handheld
	{
		// There is no vibrator here.
		public static void Vibrate() { }
	}

	public class WWW
	{
		// Form-encodes a string for a URL: UTF-8 bytes, spaces as '+', others as %xx.
		public static string EscapeURL(string s)
		{
			return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
		}
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public class TextEditor
	{
		int selectStart, selectEnd;

		public string text = "";

		public void SelectAll()
		{
			selectStart = 0;
			selectEnd = text.Length;
		}

		// Puts the selected text on the clipboard; with nothing selected the clipboard keeps its text.
		public void Copy()
		{
			int start = Math.Min(selectStart, selectEnd), end = Math.Min(Math.Max(selectStart, selectEnd), text.Length);
			if (end > start)
				GUIUtility.systemCopyBuffer = text.Substring(start, end - start);
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }

		class LocalSocialPlatform : ISocialPlatform
		{
			readonly LocalUser user = new LocalUser();
			public ILocalUser localUser { get { return user; } }
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}
