/*
 * Saves a ResourceDB into a throwaway data folder and reads it back with a second instance. It
 * then checks the version test, the MD5 match and the choice between a download and the shipped
 * file. Dispose restores the data path and removes the folder.
 */
using System;
using System.IO;
using LorvaTo.Ragerun;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Data
{
	/// <summary>The local record of downloaded resources that the update check and ResourceManager rest on.</summary>
	public class ResourceDbTests : IDisposable
	{
		readonly string previous = Application.persistentDataPath;
		/// <summary>
		/// The GUID keeps each test instance's folder apart.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "RageRunData" + Guid.NewGuid().ToString("N"));

		public ResourceDbTests()
		{
			Host.Reset();
			Application.persistentDataPath = folder;
		}

		public void Dispose()
		{
			Application.persistentDataPath = previous;
			Directory.Delete(folder, true);
		}

		[Fact]
		public void SavedResourcesLoadBackAndDecideWhatToDownloadAndWhatToUse()
		{
			var db = new ResourceDB();
			// An empty folder still loads, and with no recorded version any version calls for an
			// update.
			Assert.True(db.Load());
			Assert.True(db.ShouldUpdate(new Version("1.1.10.2")));
			db.AddResource("_Config/MomoStringData.momo", "aaa", "1.1.10.2");
			db.AddResource("_UIResources/Prefab/Old.momo", "bbb", "1.1.9.0");
			db.SetVersion(new Version("1.1.10.2"));
			Assert.True(db.Save());

			// The record is a version.txt in the data folder, one "name,md5,version" line per
			// resource.
			Assert.Contains("_Config/MomoStringData.momo,aaa,1.1.10.2", File.ReadAllLines(Path.Combine(folder, "version.txt")));

			var loaded = new ResourceDB();
			Assert.True(loaded.Load());
			Assert.Equal(new Version("1.1.10.2"), loaded.ResourceVersion);
			Assert.False(loaded.ShouldUpdate(new Version("1.1.10.2")));
			Assert.True(loaded.CheckResourceMD5("_Config/MomoStringData.momo", "aaa"));
			Assert.False(loaded.CheckResourceMD5("_Config/MomoStringData.momo", "changed"));
			Assert.False(loaded.CheckResourceMD5("_Config/Other.momo", "aaa"));
			// A download is used over the shipped file only when it is at least the client's resource version.
			Assert.True(loaded.ShouldUseLocalResource("_Config/MomoStringData.momo"));
			Assert.False(loaded.ShouldUseLocalResource("_UIResources/Prefab/Old.momo"));
			// The older file is still recorded; only its use is refused.
			Assert.True(loaded.ResourceExists("_UIResources/Prefab/Old.momo"));
		}
	}
}
