using System;
using System.IO;
using SolFS;

namespace Archive
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Layout of the single-file archive (.idfs): the group, the raw recordings with their
	/// details, the trace summaries, the signatures and the archive's own GUID.</summary>
	public static class IDFS
	{
		/// <summary>Registration key of the storage library; the storage here needs none.</summary>
		public static string SolKey => "";

		public static string RawDataDirectory => "RawData";

		public static string TraceSummaryDirectory => "TraceSummary";

		public static string GroupItem => Path.Combine("Group", "Group.igfx2");

		public static string SignatureFile => Path.Combine("Signature", "Signature.dxml");

		/// <summary>Name of the item holding the archive's GUID; an archive without one is external.</summary>
		private const string GuidItem = "GUID";

		public static Guid GetGuid(string archive)
		{
			if (!File.Exists(archive)) { return Guid.Empty; }
			try
			{
				SolFSStorage.SetRegistrationKey(SolKey);
				using (SolFSStorage storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					storage.Open(StorageOpenMode.omOpenExisting);
					return GetGuid(storage);
				}
			}
			catch
			{
				return Guid.Empty;
			}
		}

		public static Guid GetGuid(SolFSStorage storage)
		{
			if (!storage.FileExists(GuidItem)) { return Guid.Empty; }
			using (SolFSStream stream = new SolFSStream(storage, GuidItem, false, true))
			using (StreamReader reader = new StreamReader(stream))
			{
				return Guid.TryParse(reader.ReadToEnd().Trim(), out Guid guid) ? guid : Guid.Empty;
			}
		}

		public static bool FileExists(string archive, string fileName)
		{
			if (!File.Exists(archive)) { return false; }
			try
			{
				SolFSStorage.SetRegistrationKey(SolKey);
				using (SolFSStorage storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					storage.Open(StorageOpenMode.omOpenExisting);
					return storage.FileExists(fileName);
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Marks an archive as external (not from this unit's data directory) by removing its
		/// GUID.</summary>
		public static void SetToExternal(string archive)
		{
			if (!File.Exists(archive)) { return; }
			try
			{
				SolFSStorage.SetRegistrationKey(SolKey);
				using (SolFSStorage storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					storage.Open(StorageOpenMode.omOpenExisting);
					if (storage.FileExists(GuidItem)) { storage.DeleteFile(GuidItem); }
				}
			}
			catch { }
		}
	}
}
