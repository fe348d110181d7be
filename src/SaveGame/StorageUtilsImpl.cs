using System;

namespace SaveGame
{
	/// <summary>
	/// Tells whether writing a file ended well; for the cloud the answer comes later than the
	/// write call.
	/// </summary>
	public delegate void FileWriteDelegate(string filename, bool result);

	/// <summary>
	/// Progress of a synchronization with the cloud: SYNC while it runs, then one of the others.
	/// </summary>
	public enum SynchronizationState
	{
		SYNC,
		SUCCEEDED,
		FAILED,
		TIME_OUT
	}

	/// <summary>
	/// A storage of save files by name: on the device (StorageUtilsImplLocal) or in the cloud
	/// (StorageUtilsImplAndroid).
	/// </summary>
	public interface StorageUtilsImpl
	{
		bool Exists(String filename);
		int WriteAllText(String file, String text);
		DateTime GetFileDate(String file);
	}
}
