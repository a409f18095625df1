/*
 * Converts older analysis files (.ibfx, .ibfx2, .igfx, .igfx2, .irbd and zipped .idax bundles)
 * into a single SolFS storage file with the .idfs extension, and updates raw data and details
 * records inside existing .idfs storages. Each public CreateIdfsFrom method follows the same
 * sequence: choose a target path, register the SolFS key, open or create the storage, make sure
 * the target directory exists, write the converted content through a SolFSStream, and then delete
 * the source file. Group-type sources are read with protobuf and reshaped by the private
 * GetAnalysisGroup overloads into one AnalysisGroup. That group is stored at IDFS.GroupItem. Most
 * failures are caught, and the method then returns an empty string or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SyvoVik;
using SyvoVik.aData.Dialogs;
using Ionic.Zip;
using ProtoBuf;
using SolFS;
using System.Threading;

namespace Archive
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Used for converting older archive formats to IDFS format archives.</summary>
	public class IdfsFormatConverter
	{

		/// <summary>
		/// Converts a protobuf .ibfx file, which holds one DetectedEventRecord, into a new .idfs
		/// storage and returns its path. It returns "" when the source is missing, when no free
		/// archive name can be found, or when any step throws.
		/// </summary>
		public static string CreateIdfsFromIbfx(string fileName)
		{
			// A missing source ends the call before any storage is created.
			if (!File.Exists(fileName)) { return ""; }
			try
			{
				// GetArchiveName returns a path that does not exist yet, so the Open call below
				// normally takes the create-new branch.
				string archive = GetArchiveName(fileName);
				if (string.IsNullOrEmpty(archive))
				{
					return "";
				}
				// The SolFS registration key is set before every storage is constructed in this
				// class.
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);
				StorageSearch filter = default(StorageSearch);
				using (SolFSStorage archiveStorage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					// An existing file is opened as it is, and otherwise a new storage is created
					// with 64 KiB pages.
					archiveStorage.Open(File.Exists(archive) ? StorageOpenMode.omOpenExisting : StorageOpenMode.omCreateNew);
					// The search is used only to test whether the group item's directory exists.
					// If it exists, a stale group item is removed so the stream below writes a
					// fresh one. If it does not, the full directory chain is created.
					if (archiveStorage.FindFirstEx(Path.GetDirectoryName(IDFS.GroupItem), 2, ref filter, 1u))
					{
						if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
					}
					else
					{ archiveStorage.ForceCreateDirectories(Path.GetDirectoryName(IDFS.GroupItem)); }
					// The search handle held in filter is released before the storage is written
					// to.
					archiveStorage.FindClose(ref filter);

					// The source is read before the target stream is opened, so a deserialization
					// failure leaves no partly written group item.
					AnalysisGroup group = GetAnalysisGroupFromIbfx(fileName, archive);
					using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
					{
						// The group is written in protobuf format, which is the format the Idax
						// path and the Igfx2 reader expect when they read an AnalysisGroup back.
						Serializer.Serialize(targetStream, group);
					}
					// The source file is deleted only after serialization succeeded and while the
					// storage is still open. An exception before this point keeps the source.
					if (File.Exists(fileName)) { File.Delete(fileName); }
				}
				Thread.Sleep(200);
				return archive;

			}
			catch (Exception e)
			{
				// Every exception ends up here, and callers see only the empty return value.
				HandleError(e);
				return "";
			}
		}

		/// <summary>
		/// Works like CreateIdfsFromIbfx, but the source is a single protobuf BlockadeViewerRecord
		/// that is wrapped in a new AnalysisGroup.
		/// </summary>
		public static string CreateIdfsFromIbfx2(string fileName)
		{
			if (!File.Exists(fileName)) { return ""; }
			try
			{
				string archive = GetArchiveName(fileName);
				if (string.IsNullOrEmpty(archive))
				{
					return "";
				}
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);
				StorageSearch filter = default(StorageSearch);
				using (SolFSStorage archiveStorage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					archiveStorage.Open(File.Exists(archive) ? StorageOpenMode.omOpenExisting : StorageOpenMode.omCreateNew);
					if (archiveStorage.FindFirstEx(Path.GetDirectoryName(IDFS.GroupItem), 2, ref filter, 1u))
					{
						if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
					}
					else
					{ archiveStorage.ForceCreateDirectories(Path.GetDirectoryName(IDFS.GroupItem)); }
					archiveStorage.FindClose(ref filter);

					AnalysisGroup group = GetAnalysisGroupFromIbfx2(fileName, archive);
					using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
					{
						Serializer.Serialize(targetStream, group);
					}
					if (File.Exists(fileName)) { File.Delete(fileName); }
				}
				Thread.Sleep(200);
				return archive;

			}
			catch (Exception e)
			{
				HandleError(e);
				return "";
			}
		}

		/// <summary>
		/// Unpacks a zipped .idax bundle into a new .idfs storage. Raw .irbd files, *_details.xml
		/// files and *.check files are copied into the raw data directory. One analysis group is
		/// rebuilt from the highest-priority group entry found, and Signature.dxml is copied when
		/// present. The source zip is deleted once the storage has been written.
		/// </summary>
		public static string CreateIdfsFromIdax(string fileName)
		{
			if (!File.Exists(fileName)) { return ""; }
			try
			{
				string archive = GetArchiveName(fileName);
				if (string.IsNullOrEmpty(archive))
				{
					return "";
				}
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);
				StorageSearch filter = default(StorageSearch);
				using (SolFSStorage archiveStorage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					archiveStorage.Open(File.Exists(archive) ? StorageOpenMode.omOpenExisting : StorageOpenMode.omCreateNew);
					// The zip stays open for the whole copy. Every entry is extracted directly
					// into a SolFS stream, without temporary files on disk.
					using (var zip = ZipFile.Read(fileName))
					{
						// Zip64, AES-256 and the password are set on the ZipFile, so encrypted
						// entries can be extracted with that password.
						zip.UseZip64WhenSaving = Zip64Option.Always;
						zip.Encryption = EncryptionAlgorithm.WinZipAes256;
						zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
						// The raw data directory is created before any of the three entry loops
						// write into it.
						if (!archiveStorage.FindFirstEx(IDFS.RawDataDirectory, 2, ref filter, 1u))
						{ archiveStorage.ForceCreateDirectories(IDFS.RawDataDirectory); }
						archiveStorage.FindClose(ref filter);

						// Each matching entry is stored under its bare file name, so any folder
						// structure inside the zip is flattened. An existing file with the same
						// name is deleted first and then replaced.
						ICollection<ZipEntry> rawFiles = zip.SelectEntries("name = *.irbd");
						if (rawFiles.Count > 0)
						{
							foreach (ZipEntry entry in rawFiles)
							{
								string rawFileName = Path.Combine(IDFS.RawDataDirectory, Path.GetFileName(entry.FileName));
								if (archiveStorage.FileExists(rawFileName)) { archiveStorage.DeleteFile(rawFileName); }
								using (SolFSStream targetStream = new SolFSStream(archiveStorage, rawFileName, true, false, true, true, true, "", 0, 0))
								{
									entry.Extract(targetStream);
								}
							}
						}
						// The details XML files are copied unchanged. Unlike CreateIdfsFromIrbd,
						// this path does not rewrite the sample tags or the file paths inside
						// them.
						rawFiles = zip.SelectEntries("name = *_details.xml");
						if (rawFiles.Count > 0)
						{
							foreach (ZipEntry entry in rawFiles)
							{
								string rawFileName = Path.Combine(IDFS.RawDataDirectory, Path.GetFileName(entry.FileName));
								if (archiveStorage.FileExists(rawFileName)) { archiveStorage.DeleteFile(rawFileName); }
								using (SolFSStream targetStream = new SolFSStream(archiveStorage, rawFileName, true, false, true, true, true, "", 0, 0))
								{
									entry.Extract(targetStream);
								}
							}
						}
						rawFiles = zip.SelectEntries("name = *.check");
						if (rawFiles.Count > 0)
						{
							foreach (ZipEntry entry in rawFiles)
							{
								string rawFileName = Path.Combine(IDFS.RawDataDirectory, Path.GetFileName(entry.FileName));
								if (archiveStorage.FileExists(rawFileName)) { archiveStorage.DeleteFile(rawFileName); }
								using (SolFSStream targetStream = new SolFSStream(archiveStorage, rawFileName, true, false, true, true, true, "", 0, 0))
								{
									entry.Extract(targetStream);
								}
							}
						}
						// The group item's directory has to exist before any of the four group
						// branches can write to it.
						if (!archiveStorage.FindFirstEx(Path.GetDirectoryName(IDFS.GroupItem), 2, ref filter, 1u))
						{ archiveStorage.ForceCreateDirectories(Path.GetDirectoryName(IDFS.GroupItem)); }
						archiveStorage.FindClose(ref filter);

						// The group sources are checked in a fixed order: .igfx2, then .igfx, then
						// .ibfx2, then .ibfx. Only the first entry of the first kind that matches
						// is used, and if none matches, no group item is written.
						var analysisGroups = zip.SelectEntries("name = *.igfx2");
						if (analysisGroups.Count > 0)
						{
							AnalysisGroup analysisGroup;
							using (MemoryStream ms = new MemoryStream())
							{
								analysisGroups.ElementAt(0).Extract(ms);
								ms.Seek(0, SeekOrigin.Begin);
								analysisGroup = Serializer.Deserialize<AnalysisGroup>(ms);
							}
							string group;
							// The chained assignment sets both OldGroup and FileName to the new
							// archive path. Each record's archive fields are set the same way
							// below.
							analysisGroup.OldGroup = group = archive;
							analysisGroup.FileName = group;
							foreach (BlockadeViewerRecord record in analysisGroup.Data)
							{
								record.OldArchiveFile = group = archive;
								record.ArchiveFile = group;
								// Each record's raw file is moved to where the .irbd entries were
								// just copied. For example, a stored RawFile of C:\old\run.irbd
								// becomes Path.Combine(IDFS.RawDataDirectory, "run.irbd").
								record.EventRecord.DeSampleRecord.RawFile = Path.Combine(IDFS.RawDataDirectory,
									Path.GetFileName(record.EventRecord.DeSampleRecord.RawFile));
							}
							if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
							using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
							{
								Serializer.Serialize(targetStream, analysisGroup);
							}
						}
						else if ((analysisGroups = zip.SelectEntries("name = *.igfx")).Count > 0)
						{
							// The older group format is converted through the same helper that
							// CreateIdfsFromIgfx uses, so it gets the same style padding and the
							// same sample-then-calibration ordering.
							AnalysisGroup1_2 analysisGroup;
							using (MemoryStream ms = new MemoryStream())
							{
								analysisGroups.ElementAt(0).Extract(ms);
								ms.Seek(0, SeekOrigin.Begin);
								analysisGroup = Serializer.Deserialize<AnalysisGroup1_2>(ms);
							}
							AnalysisGroup converterAG = GetAnalysisGroup(analysisGroup, archive);
							string group;
							converterAG.OldGroup = group = archive;
							converterAG.FileName = group;
							foreach (BlockadeViewerRecord record in converterAG.Data)
							{
								record.OldArchiveFile = group = archive;
								record.ArchiveFile = group;
							}
							if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
							using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
							{
								Serializer.Serialize(targetStream, converterAG);
							}
						}
						else if ((analysisGroups = zip.SelectEntries("name = *.ibfx2")).Count > 0)
						{
							// A single viewer record is wrapped in a one-item group. The record's
							// raw file path is not rewritten here.
							BlockadeViewerRecord analysisGroup;
							using (MemoryStream ms = new MemoryStream())
							{
								analysisGroups.ElementAt(0).Extract(ms);
								ms.Seek(0, SeekOrigin.Begin);
								analysisGroup = Serializer.Deserialize<BlockadeViewerRecord>(ms);
							}
							AnalysisGroup converterAG = GetAnalysisGroup(analysisGroup, archive);
							string group;
							converterAG.OldGroup = group = archive;
							converterAG.FileName = group;
							foreach (BlockadeViewerRecord record in converterAG.Data)
							{
								record.OldArchiveFile = group = archive;
								record.ArchiveFile = group;
							}
							if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
							using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
							{
								Serializer.Serialize(targetStream, converterAG);
							}
						}
						else if ((analysisGroups = zip.SelectEntries("name = *.ibfx")).Count > 0)
						{
							// A single event record is wrapped with the zip entry's name as its
							// DeFileName. In CreateIdfsFromIbfx, the on-disk source path is used
							// for this instead.
							DetectedEventRecord analysisGroup;
							using (MemoryStream ms = new MemoryStream())
							{
								analysisGroups.ElementAt(0).Extract(ms);
								ms.Seek(0, SeekOrigin.Begin);
								analysisGroup = Serializer.Deserialize<DetectedEventRecord>(ms);
							}
							AnalysisGroup converterAG = GetAnalysisGroup(analysisGroup,
								analysisGroups.ElementAt(0).FileName, archive);
							string group;
							converterAG.OldGroup = group = archive;
							converterAG.FileName = group;
							foreach (BlockadeViewerRecord record in converterAG.Data)
							{
								record.OldArchiveFile = group = archive;
								record.ArchiveFile = group;
							}
							if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
							using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
							{
								Serializer.Serialize(targetStream, converterAG);
							}
						}

						// The signature directory is checked and created only when the signature
						// path has a directory part. A bare file name is written at the storage
						// root.
						var targetPath = Path.GetDirectoryName(IDFS.SignatureFile);
						if (!string.IsNullOrEmpty(targetPath))
						{
							if (!archiveStorage.FindFirstEx(targetPath, 2, ref filter, 1u))
							{ archiveStorage.ForceCreateDirectories(Path.GetDirectoryName(IDFS.SignatureFile)); }
							archiveStorage.FindClose(ref filter);
						}
						// The selector is the plain name Signature.dxml, not a name = pattern, and
						// only the first match is copied to IDFS.SignatureFile.
						rawFiles = zip.SelectEntries("Signature.dxml");
						if (rawFiles.Count > 0)
						{
							string targetFileName = IDFS.SignatureFile;
							if (archiveStorage.FileExists(targetFileName)) { archiveStorage.DeleteFile(targetFileName); }
							using (SolFSStream targetStream = new SolFSStream(archiveStorage, targetFileName, true, false, true, true, true, "", 0, 0))
							{
								rawFiles.ElementAt(0).Extract(targetStream);
							}
						}
					}
					// The source zip is deleted after the ZipFile has been disposed, so the file
					// is no longer held open when it is removed.
					if (File.Exists(fileName)) { File.Delete(fileName); }
				}
				Thread.Sleep(200);
				return archive;
			}
			catch (Exception e)
			{
				HandleError(e);
				return "";
			}
		}

		/// <summary>
		/// Works like CreateIdfsFromIbfx for an older-format .igfx group. GetAnalysisGroup pads its
		/// styles and splits its records into samples and calibrations.
		/// </summary>
		public static string CreateIdfsFromIgfx(string fileName)
		{
			if (!File.Exists(fileName)) { return ""; }
			try
			{
				string archive = GetArchiveName(fileName);
				if (string.IsNullOrEmpty(archive))
				{
					return "";
				}
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);
				StorageSearch filter = default(StorageSearch);
				using (SolFSStorage archiveStorage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					archiveStorage.Open(File.Exists(archive) ? StorageOpenMode.omOpenExisting : StorageOpenMode.omCreateNew);
					if (archiveStorage.FindFirstEx(Path.GetDirectoryName(IDFS.GroupItem), 2, ref filter, 1u))
					{
						if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
					}
					else
					{ archiveStorage.ForceCreateDirectories(Path.GetDirectoryName(IDFS.GroupItem)); }
					archiveStorage.FindClose(ref filter);

					// The conversion may add entries to the source group's DataStyle list, but
					// only the converted group is written out.
					AnalysisGroup group = GetAnalysisGroupFromIgfx(fileName, archive);
					using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
					{
						Serializer.Serialize(targetStream, group);
					}
					if (File.Exists(fileName)) { File.Delete(fileName); }
				}
				Thread.Sleep(200);
				return archive;

			}
			catch (Exception e)
			{
				HandleError(e);
				return "";
			}
		}

		/// <summary>
		/// Works like CreateIdfsFromIbfx for a current-format .igfx2 group, which is read as an
		/// AnalysisGroup and only has its file paths redirected.
		/// </summary>
		public static string CreateIdfsFromIgfx2(string fileName)
		{
			if (!File.Exists(fileName)) { return ""; }
			try
			{
				string archive = GetArchiveName(fileName);
				if (string.IsNullOrEmpty(archive))
				{
					return "";
				}
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);
				StorageSearch filter = default(StorageSearch);
				using (SolFSStorage archiveStorage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					archiveStorage.Open(File.Exists(archive) ? StorageOpenMode.omOpenExisting : StorageOpenMode.omCreateNew);
					if (archiveStorage.FindFirstEx(Path.GetDirectoryName(IDFS.GroupItem), 2, ref filter, 1u))
					{
						if (archiveStorage.FileExists(IDFS.GroupItem)) { archiveStorage.DeleteFile(IDFS.GroupItem); }
					}
					else
					{ archiveStorage.ForceCreateDirectories(Path.GetDirectoryName(IDFS.GroupItem)); }
					archiveStorage.FindClose(ref filter);

					AnalysisGroup group = GetAnalysisGroupFromIgfx2(fileName, archive);
					using (SolFSStream targetStream = new SolFSStream(archiveStorage, IDFS.GroupItem, true, false, true, true, true, "", 0, 0))
					{
						Serializer.Serialize(targetStream, group);
					}
					if (File.Exists(fileName)) { File.Delete(fileName); }
				}
				Thread.Sleep(200);
				return archive;

			}
			catch (Exception e)
			{
				HandleError(e);
				return "";
			}
		}

		/// <summary>
		/// Adds one raw .irbd file, together with its sibling *_details.xml if present, to the
		/// storage named after the file. For example, C:\d\run.irbd goes into C:\d\run.idfs. Unlike
		/// the other converters, this one appends to an existing storage.
		/// </summary>
		public static string CreateIdfsFromIrbd(string fileName)
		{
			if (!File.Exists(fileName)) { return ""; }
			try
			{
				// ChangeExtension is used instead of GetArchiveName, so repeated calls for files
				// with the same base name reach the same storage rather than a numbered one.
				string archive = Path.ChangeExtension(fileName, ".idfs");
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);
				using (SolFSStorage archiveStorage = new SolFSStorage { FileName = archive, PageSize = 65536 })
				{
					archiveStorage.Open(File.Exists(archive) ? StorageOpenMode.omOpenExisting : StorageOpenMode.omCreateNew);
					string targetFileName = Path.Combine(IDFS.RawDataDirectory, Path.GetFileName(fileName));
					StorageSearch filter = default(StorageSearch);
					// If the raw directory already holds a file of this name, the call returns at
					// once. In that case nothing is copied and neither source file is deleted.
					if (archiveStorage.FindFirstEx(IDFS.RawDataDirectory, 2, ref filter, 1u))
					{
						if (archiveStorage.FileExists(targetFileName))
						{
							archiveStorage.FindClose(ref filter);
							return archive;
						}
					}
					else
					{
						// When the directory search fails, the handle is released before the
						// directory is created.
						archiveStorage.FindClose(ref filter);
						archiveStorage.ForceCreateDirectories(IDFS.RawDataDirectory);
					}
					using (SolFSStream storageArchiveStream = new SolFSStream(archiveStorage, targetFileName, true, false, true, true, true, "", 0, 0))
					{
						using (FileStream fileStream = File.OpenRead(fileName))
						{
							fileStream.CopyTo(storageArchiveStream);
						}
					}
					// The details file is looked up beside the source on disk. For example,
					// C:\d\run.irbd pairs with C:\d\run_details.xml, and inside the storage it
					// becomes run_details.xml in the raw directory.
					string details = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_details.xml");
					string rawDetails = Path.Combine(IDFS.RawDataDirectory, Path.GetFileNameWithoutExtension(fileName) + "_details.xml");
					// A details record that is already in the storage is never overwritten. The
					// disk copy is still deleted further down.
					if (File.Exists(details) && !archiveStorage.FileExists(rawDetails))
					{
						string oldFile = "";
						using (FileStream fileStream = File.OpenRead(details))
						{
							using (StreamReader read = new StreamReader(fileStream))
							{
								oldFile = read.ReadToEnd();
							}
						}
						// Older details files use the SrSampleName tag. When SrSampleID is absent,
						// each occurrence of SrSampleName is renamed and the disk file is
						// rewritten, so the XmlSerializer below fills SrSampleID.
						if (!oldFile.Contains("SrSampleID") && oldFile.Contains("SrSampleName"))
						{
							oldFile = oldFile.Replace("SrSampleName", "SrSampleID");
							using (FileStream file = File.Create(details))
							{
								using (StreamWriter writer = new StreamWriter(file))
								{
									writer.Write(oldFile);
								}
							}
						}
						// The record is changed to point at the new storage path and at the raw
						// file's path inside the storage before it is written back.
						SaveRecord detailsFile = new SaveRecord();
						using (FileStream file = File.OpenRead(details))
						{
							var serializer = new XmlSerializer(detailsFile.GetType());
							detailsFile = (SaveRecord)serializer.Deserialize(file);
						}
						detailsFile.SrFileName = archive;
						detailsFile.RawFile = targetFileName;
						
						// An empty sample ID falls back to the storage's base name. For example,
						// C:\d\run.idfs gives run.
						if (string.IsNullOrEmpty(detailsFile.SrSampleID))
						{
							detailsFile.SrSampleID = Path.GetFileNameWithoutExtension(detailsFile.SrFileName);
						}
						using (SolFSStream storageArchiveStream = new SolFSStream(archiveStorage, rawDetails, true, false, true, true, true, "", 0, 0))
						{
							XmlSerializer ser = new XmlSerializer(detailsFile.GetType());
							ser.Serialize(storageArchiveStream, detailsFile);
						}
					}
					// Both source files are removed while the storage is still open, including a
					// details file that was not imported because the storage already had one.
					if (File.Exists(fileName)) { File.Delete(fileName); }
					if (File.Exists(details)) { File.Delete(details); }
				}
				return archive;
			}
			catch (Exception e)
			{
				HandleError(e);
				return "";
			}
		}

		/// <summary>
		/// Uses the shared Random instance. The upper bound is exclusive, so (0, 255) returns a
		/// value from 0 to 254.
		/// </summary>
		public static int GetRandomNumber(int min, int max)
		{
			return getRandomNumber.Next(min, max);
		}

		/// <summary>
		/// Its object parameter fits a single-argument delegate. It opens the storage held by a
		/// RawDataUpdateTarget, shows a marquee progress window, converts every raw file, and then
		/// reopens the storage to compact it.
		/// </summary>
		public static void UpdateRawData(object updateTarget)
		{
			// Any argument that is not a RawDataUpdateTarget, including null, is ignored.
			if (!(updateTarget is RawDataUpdateTarget updateObject)) { return; }
			SolFSStorage archive = updateObject.Archive;
			IProgressCallback progressWindow = updateObject.ProgressWindow;
			// If the storage cannot be opened, the method stops before the progress window is
			// touched.
			try { archive.Open(StorageOpenMode.omOpenExisting); }
			catch { return; }
			try
			{
				// A failure while the progress window is being set up stops the update before any
				// raw file is changed.
				progressWindow.Begin(0, 100);
				progressWindow.SetMarquee(true);
				progressWindow.SetTitle("Converting Raw Data");
			}
			catch
			{
				return;
			}
			// The result of the overload is ignored, and compaction runs whether or not the
			// conversion succeeded.
			UpdateRawData(archive, progressWindow);
			try
			{
				// The storage is closed and opened again so that Compact runs on a freshly opened
				// storage. Errors during this sequence are discarded.
				archive.Close();
				archive.Open(StorageOpenMode.omOpenExisting);
				archive.Compact();
				archive.Close();
			}
			catch { }

			try { progressWindow.End(); }
			catch { }
		}

		/// <summary>
		/// Rewrites each .irbd file in the raw data directory through UpdateRawDataFile. It returns
		/// true when the directory is absent or the loop finishes, and false if any call throws.
		/// The progress window may be null.
		/// </summary>
		public static bool UpdateRawData(SolFSStorage archive, IProgressCallback progressWindow)
		{
			try
			{
				StorageSearch filter = default(StorageSearch);
				// A storage without a raw data directory counts as successful.
				if (!archive.FindFirstEx(IDFS.RawDataDirectory, 2, ref filter, 1u))
				{ return true; }
				if (progressWindow != null)
				{
					progressWindow.SetTitle("Converting Raw Data");
					progressWindow.SetMarquee(true);
				}
				// The same filter that tested for the directory is reused for the pattern search.
				// The first match is handled here, and each later one in the loop below.
				if (archive.FindFirstEx(IDFS.RawDataDirectory + Path.DirectorySeparatorChar + "*.irbd", 1, ref filter, 1u))
				{
					if (progressWindow != null)
					{ progressWindow.SetText(Path.GetFileNameWithoutExtension(filter.FullName)); }
					UpdateRawDataFile(archive, filter.FullName);
					while (archive.FindNext(ref filter))
					{
						if (progressWindow != null)
						{ progressWindow.SetText(Path.GetFileNameWithoutExtension(filter.FullName)); }
						UpdateRawDataFile(archive, filter.FullName);
					}
				}
				// This handle is not released when an exception leaves the method early.
				archive.FindClose(ref filter);
			}
			catch (Exception)
			{
				// A failure in one file ends the whole pass, so later files stay unconverted.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rewrites one raw file into a temporary sibling and then swaps it in. For example, a.irbd
		/// is written to a.irbd_copy, a.irbd is deleted, and the copy is renamed to a.irbd. It
		/// returns false if the file is missing or anything throws.
		/// </summary>
		public static bool UpdateRawDataFile(SolFSStorage archive, string rawDataFile)
		{
			
			try
			{
				if (archive.FileExists(rawDataFile))
				{
					// The temporary name only appends a suffix, so it stays in the same directory
					// as the original.
					string tempName = rawDataFile + "_copy";
					using (SolFSStream archiveStream = new SolFSStream(archive, rawDataFile, false, true, false, true, true, "", 0, 0))
					{
						using (SolFSStream archiveStream2 = new SolFSStream(archive, tempName, true, true, true, true, true, "", 0, 0))
						{
							EnigmaDataStreamRecorder recorder = new EnigmaDataStreamRecorder();
							// The recorder reads the old stream and writes the converted data to
							// the copy. Both streams are disposed before the original is deleted.
							recorder.OutputToIRBDfromIRBD(archiveStream, archiveStream2);
						}
					}
					// If an exception happens before the swap, the original stays in place, and
					// the _copy file may remain next to it.
					archive.DeleteFile(rawDataFile);
					archive.DeleteAndRenameFile(tempName, rawDataFile);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Updates the details file for a particular IRBD file.
		/// </summary>
		/// <param name="targetArchive">The full file name of the IDFS archive to update.</param>
		/// <param name="record">The <see cref="SaveRecord"/> that contains the new details.</param>
		public static void UpdateSaveRecord(string targetArchive, SaveRecord record)
		{
			// A missing storage file is ignored. The storage is not opened here, so the overload
			// opens it and closes it again.
			if (!File.Exists(targetArchive)) { return; }

			try
			{
				// The key is registered before the storage object is built, as in the converters.
				SolFSStorage.SetRegistrationKey(IDFS.SolKey);

				using (SolFSStorage archive = new SolFSStorage { FileName = targetArchive, PageSize = 65536 })
				{
					UpdateSaveRecord(archive, record);
				}
			}
			catch { }
		}

		/// <summary>
		/// Updates the details file for a particular IRBD file.
		/// </summary>
		/// <param name="archive">The <see cref="SolFSStorage"/> object representing the archive file to be updated.</param>
		/// <param name="record">The <see cref="SaveRecord"/> that contains the new details.</param>
		public static void UpdateSaveRecord(SolFSStorage archive, SaveRecord record)
		{
			// Writes record as XML to <SrGuid>_details.xml in the raw data directory and replaces
			// any existing file of that name. It opens the storage if it is closed and closes it
			// again only in that case. All errors are swallowed.
			try
			{
				bool closeFile = false;
				// closeFile records whether this call opened the storage. A storage that the
				// caller opened is left open.
				if (archive.Closed)
				{
					archive.Open(StorageOpenMode.omOpenExisting);
					closeFile = true;
				}
				StorageSearch filter = default(StorageSearch);
				// The file name comes from the record's SrGuid and not from the raw file name. A
				// record with a default Guid therefore writes to an all-zero name.
				string rawFileName = Path.Combine(IDFS.RawDataDirectory, record.SrGuid.ToString()) + "_details.xml";
				bool found = false;
				// A search that throws is treated as not found, and the stream below then creates
				// the file.
				try
				{ found = archive.FindFirstEx(rawFileName, 1, ref filter, 1u); }
				catch { }
				if (found)
				{ archive.DeleteFile(rawFileName); }
				using (SolFSStream archiveStream = new SolFSStream(archive, rawFileName, true, false, true, true, true, "", 0, 0))
				{

					XmlSerializer ser = new XmlSerializer(record.GetType());
					ser.Serialize(archiveStream, record);
				}
				archive.FindClose(ref filter);
				// The storage is closed only after the stream has been disposed and the search
				// released.
				if (closeFile) { archive.Close(); }
			}
			catch { }
		}

		/// <summary>
		/// Wraps one event record in a new single-item group named after the storage. The record's
		/// DeFileName is set to fileName, and the group gets a new Guid each time.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroup(DetectedEventRecord eventRecord,
			string fileName, string archive)
		{
			AnalysisGroup group = new AnalysisGroup
			{
				Data = new List<BlockadeViewerRecord>(),
				Label = Path.GetFileNameWithoutExtension(archive),
				Name = Path.GetFileNameWithoutExtension(archive),
				FileName = archive,
				OldGroup = archive,
				NodeExpanded = false,
				SamplesExpanded = false,
				CalibrationExpanded = false,
				ID = Guid.NewGuid()
			};
			var blockadeViewerRecord = new BlockadeViewerRecord()
			{
				ArchiveFile = archive,
				OldArchiveFile = archive,
				EventRecord = eventRecord
			};
			// This changes the record that was passed in, not a copy, because the viewer record
			// refers to the same object.
			blockadeViewerRecord.EventRecord.DeFileName = fileName;
			group.Data.Add(blockadeViewerRecord);
			return group;
		}

		/// <summary>
		/// Wraps an existing viewer record in a new group. The record's own archive fields are left
		/// for the caller to set.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroup(BlockadeViewerRecord blockadeViewerRecord, string archive)
		{
			AnalysisGroup group = new AnalysisGroup();
			group.Data = new List<BlockadeViewerRecord>();
			group.Label = Path.GetFileNameWithoutExtension(archive);
			group.Name = Path.GetFileNameWithoutExtension(archive);
			group.FileName = archive;
			group.OldGroup = archive;
			group.NodeExpanded = false;
			group.SamplesExpanded = false;
			group.CalibrationExpanded = false;
			group.ID = Guid.NewGuid();
			group.Data.Add(blockadeViewerRecord);
			return group;
		}

		/// <summary>
		/// Converts the older group format. Styles are padded so there is one per record. Viewer
		/// records for samples are added first, then those for calibrations, and each new record
		/// gets its own histograms.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroup(AnalysisGroup1_2 analysisGroup,
			string archive)
		{
			AnalysisGroup converterAG = new AnalysisGroup();
			converterAG.Data = new List<BlockadeViewerRecord>();
			// A missing style list is created so the padding loop and the indexer below always
			// have a list to work with.
			if (analysisGroup.DataStyle == null)
			{ analysisGroup.DataStyle = new List<CSDataColours>(); }
			// Missing styles are filled from PreDefinedColors by position. For example, 3 records
			// and 1 existing style add styles for colours 1 and 2.
			while (analysisGroup.DataStyle.Count < analysisGroup.Data.Count)
			{
				var style = new CSDataColours
				{
					Colour = PreDefinedColors(analysisGroup.DataStyle.Count)
				};
				analysisGroup.DataStyle.Add(style);
			}
			// i is shared by both loops, so calibration records take the styles after those used
			// by samples. Records that are neither samples nor calibrations are dropped, and their
			// styles remain unused.
			int i = 0;
			foreach (DetectedEventRecord record in
						  analysisGroup.Data.Where(der => der.DeSampleRecord.SrType == SaveRecordType.Sample))
			{
				record.DeID = record.DeSampleRecord.SrGuid;
				BlockadeViewerRecord viewerRecord = new BlockadeViewerRecord
				{
					EventRecord = record,
					DataStyle = analysisGroup.DataStyle[i++],
					BvrChargeHistogram = new ChargeHistogram { UsesResistiveBlockades = true },
					BvrDurationHistogram = new DurationHistogram { UsesResistiveBlockades = true },
					BvrFwhmHistogram = new FWHMHistogram { UsesResistiveBlockades = true },
					BvrSizeHistogram = new MagnitudeHistogram { UsesResistiveBlockades = true },
					ArchiveFile = archive,
					OldArchiveFile = archive
				};

				converterAG.Data.Add(viewerRecord);
			}
			// Because the records are filtered, i never exceeds the number of records, so the
			// padded style list always covers it.
			foreach (DetectedEventRecord record in
						  analysisGroup.Data.Where(der => der.DeSampleRecord.SrType == SaveRecordType.Calibration))
			{
				record.DeID = record.DeSampleRecord.SrGuid;
				BlockadeViewerRecord viewerRecord = new BlockadeViewerRecord
				{
					EventRecord = record,
					DataStyle = analysisGroup.DataStyle[i++],
					BvrChargeHistogram = new ChargeHistogram { UsesResistiveBlockades = true },
					BvrDurationHistogram = new DurationHistogram { UsesResistiveBlockades = true },
					BvrFwhmHistogram = new FWHMHistogram { UsesResistiveBlockades = true },
					BvrSizeHistogram = new MagnitudeHistogram { UsesResistiveBlockades = true },
					ArchiveFile = archive,
					OldArchiveFile = archive
				};
				converterAG.Data.Add(viewerRecord);
			}

			// The name and label are kept from the source. The ID is always new, and FileName and
			// OldGroup both point to the new archive.
			converterAG.Name = analysisGroup.Name;
			converterAG.Label = analysisGroup.Label;
			converterAG.ID = Guid.NewGuid();
			converterAG.FileName = converterAG.OldGroup = archive;
			return converterAG;
		}

		/// <summary>
		/// Reads a protobuf DetectedEventRecord from disk and uses the source path as the record's
		/// DeFileName.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroupFromIbfx(string fileName, string archive)
		{
			DetectedEventRecord analysisGroup;
			using (FileStream ms = File.OpenRead(fileName))
			{ analysisGroup = Serializer.Deserialize<DetectedEventRecord>(ms); }
			return GetAnalysisGroup(analysisGroup, fileName, archive);

		}

		/// <summary>
		/// Reads a protobuf BlockadeViewerRecord from disk and wraps it without changing its
		/// archive fields.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroupFromIbfx2(string fileName, string archive)
		{
			BlockadeViewerRecord analysisGroup;
			using (FileStream ms = File.OpenRead(fileName))
			{ analysisGroup = Serializer.Deserialize<BlockadeViewerRecord>(ms); }
			return GetAnalysisGroup(analysisGroup, archive);
		}

		/// <summary>
		/// Reads the older group format from disk and converts it through the overload that pads
		/// styles.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroupFromIgfx(string fileName, string archive)
		{
			AnalysisGroup1_2 analysisGroup;
			using (FileStream fs = File.OpenRead(fileName))
			{ analysisGroup = Serializer.Deserialize<AnalysisGroup1_2>(fs); }
			return GetAnalysisGroup(analysisGroup, archive);

		}

		/// <summary>
		/// Reads a group that is already in the current format. It only redirects the group's file
		/// paths, not those of the records.
		/// </summary>
		private static AnalysisGroup GetAnalysisGroupFromIgfx2(string fileName, string archive)
		{
			AnalysisGroup converterAG;
			using (FileStream fs = File.OpenRead(fileName))
			{ converterAG = Serializer.Deserialize<AnalysisGroup>(fs); }
			// Only the group-level paths are changed here, because CreateIdfsFromIgfx2 writes the
			// group as it is returned.
			converterAG.OldGroup = converterAG.FileName = archive;
			return converterAG;
		}

		/// <summary>
		/// Builds an .idfs path beside the source that does not yet exist on disk. For example,
		/// C:\d\run.ibfx gives C:\d\run.idfs, and if that exists, run_1.idfs, run_2.idfs and so on.
		/// It returns "" if the counter passes int.MaxValue / 2. It pauses 100 ms before returning.
		/// </summary>
		private static string GetArchiveName(string fileName)
		{
			// The directory and base name are kept, and the extension is dropped.
			string archiveName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName));
			string archive = archiveName + ".idfs";
			int i = 1;
			while (File.Exists(archive))
			{
				// The post-increment puts the current value in the name first. So on the first
				// pass i is 1 when the name is built and 2 afterwards.
				archive = archiveName + "_" + i++ + ".idfs";
				if (i > int.MaxValue / 2)
				{
					string.Format(
						"sorry could not convert {0} to IDFS format.  To many conflicting archives already exist", fileName);
					return "";
				}
			}
			Thread.Sleep(100);
			return archive;

		}

		private static void HandleError(Exception e)
		{

		}

		/// <summary>
		/// Returns a fixed colour for style indexes 0 to 18 and a random opaque colour for any
		/// other index.
		/// </summary>
		private static System.Drawing.Color PreDefinedColors(int j)
		{
			switch (j)
			{
				// Indexes 0 to 3 carry an alpha of 125, which makes them semi-transparent.
				case 0:
					return Color.FromArgb(125, 255, 0, 0);
				case 1:
					return Color.FromArgb(125, 0, 0, 255);
				case 2:
					return Color.FromArgb(125, 127, 255, 0);
				case 3:
					return Color.FromArgb(125, 255, 0, 255);
				// From index 4 on, the three-argument FromArgb overload is used, so these colours
				// are fully opaque.
				case 4:
					return Color.FromArgb(128, 128, 128);
				case 5:
					return Color.FromArgb(255, 140, 0);
				case 6:
					return Color.FromArgb(100, 149, 237);
				case 7:
					return Color.FromArgb(34, 139, 34);
				case 8:
					return Color.FromArgb(192, 0, 0);
				case 9:
					return Color.FromArgb(0, 0, 0);
				case 10:
					return Color.FromArgb(255, 215, 0);
				case 11:
					return Color.FromArgb(0, 255, 255);
				case 12:
					return Color.FromArgb(153, 102, 0);
				case 13:
					return Color.FromArgb(255, 153, 153);
				case 14:
					return Color.FromArgb(153, 102, 255);
				case 15:
					return Color.FromArgb(0, 153, 153);
				case 16:
					return Color.FromArgb(189, 183, 107);
				case 17:
					return Color.FromArgb(135, 206, 250);
				case 18:
					return Color.FromArgb(128, 0, 128);
				default:
				{
					// Each channel is 0 to 254, because the upper bound of Random.Next is
					// exclusive.
					int rndf = GetRandomNumber(0, 255);
					int rndo = GetRandomNumber(0, 255);
					int rndg = GetRandomNumber(0, 255);
					return Color.FromArgb(rndf, rndo, rndg);
				}
			}
		}
		/// <summary>
		/// This single static instance supplies every random colour channel returned by
		/// GetRandomNumber.
		/// </summary>
		private static readonly Random getRandomNumber = new Random();
	}
}
