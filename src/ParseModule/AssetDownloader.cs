using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using I2.Loc;
using UnityEngine;
using ParseModule.LocalData;
using LocalAssetData = ParseModule.LocalData.AssetMetaData;
using ServerAssetData = ParseModule.ServerData.AssetMetaData;

namespace ParseModule
{
	public class AssetDownloader : MonoBehaviour
	{
		private static AssetDownloader _instance;

		private static AssetDownloader Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = FindObjectOfType<AssetDownloader>();
				}
				return _instance;
			}
		}

		public bool skipDownload;

		public static bool SkipDownload
		{
			get
			{
				return false;
			}
		}

		private static AssetDownloaderData _lastDownloadCheck;

		public static AssetDownloaderData LastDownloadCheck
		{
			get
			{
				if(_lastDownloadCheck == null)
				{
					_lastDownloadCheck = RetrieveFile<AssetDownloaderData>(
						"AssetDownloaderData", 
						new AssetDownloaderData { lastUpdate = DateTime.MinValue });
				}
				return _lastDownloadCheck;
			}
			set
			{
				_lastDownloadCheck = value;
				FileIO.WriteToDisk(FileIO.Serialize(_lastDownloadCheck), "AssetDownloaderData", "");
			}
		}

		private static List<LocalAssetData> _assetDownloadQueue;
		public static List<LocalAssetData> AssetDownloadQueue
		{
			get
			{
				if(_assetDownloadQueue == null)
				{
					_assetDownloadQueue = RetrieveFile<List<LocalAssetData>>(
						"AssetDownloadQueue", 
						new List<LocalAssetData>());
				}
				return _assetDownloadQueue;
			}
			set
			{
				_assetDownloadQueue = value;
				FileIO.WriteToDisk(FileIO.Serialize(_assetDownloadQueue), "AssetDownloadQueue", "");
			}
		}

		private static Dictionary<string, DateTime> _resourceBundlesDownloaded;
		public static Dictionary<string, DateTime> ResourceBundlesDownloaded
		{
			get
			{
				if(_resourceBundlesDownloaded == null)
				{
					_resourceBundlesDownloaded = RetrieveFile<Dictionary<string, DateTime>>(
						"ResourceBundlesDownloaded", 
						new Dictionary<string, DateTime>());
				}
				return _resourceBundlesDownloaded;
			}
			set
			{
				_resourceBundlesDownloaded = value;
				FileIO.WriteToDisk(FileIO.Serialize(_resourceBundlesDownloaded), "ResourceBundlesDownloaded", "");
			}
		}

		public static bool isDownloading;
		public static float overallProgress;
		public static float segmentProgress;
		public static int completedSegments;
		public static int TotalSegments
		{
			get
			{
				return AssetDownloadQueue.Count + completedSegments;
			}
		}
		public static string description;

		private static List<ServerAssetData> _serverMetaData;
		public static bool isInitialized;

		public static void Init(System.Action callback, bool checkForUpdates = false)
		{
			if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
			{
				Debug.Log("AssetDownloader - Init");
			}

			overallProgress = 0f;
			completedSegments = 0;

			IDictionary<string, object> metaDataParams = new Dictionary<string, object>
			{
				{ "Class", "AssetMetaData" },
				{ "DateTime", LastDownloadCheck.lastUpdate }
			};

			Server.CloudCall(
				"FetchAssetMetaData", 
				metaDataParams,
				(ServerResult<IList<ServerAssetData>> result) =>
				{
					if(result.isSuccessful)
					{
						_serverMetaData = new List<ServerAssetData>(result.payload);
						isInitialized = true;

						if(checkForUpdates)
						{
							CheckForUpdates(callback);
						}
						else if(callback != null)
						{
							callback();
						}
					}
					else
					{
						if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
						{
							Debug.Log("AssetDownloader - Failed to initialize");
						}

						if(callback != null)
						{
							callback();
						}
					}
				});
		}

		private static void CheckForUpdates(System.Action callback)
		{
			if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
			{
				Debug.Log("AssetDownloader - CheckForUpdates");
			}

			List<LocalAssetData> queue = AssetDownloadQueue;
			List<LocalAssetData> nonDownloaded = new List<LocalAssetData>();

			for (int i = 0; i < _serverMetaData.Count; i++)
			{
				LocalAssetData new_asset = new LocalAssetData().Populate(_serverMetaData[i]);

				if(IsAssetQueued(new_asset)) continue;

				if(!IsMetaDataValid(new_asset)) continue;

				// Check if it is in the Asset Catalogue (an asset within a resource bundle)
				if(!AssetLibrary.AssetCatalogue.ContainsValue(new_asset.Name))
				{
					if(AssetTrigger.IsBundleRequired(new_asset, true))
					{
						queue.Add(new_asset);
					}
					else
					{
						nonDownloaded.Add(new_asset);
					}
				}
				else
				{
					// Check if this is a resource bundle, if it is, check against the dictionary.
					// Determine to redownload or not.
					if(AssetLibrary.ResourceBundleCatalogue.ContainsKey(new_asset.Name))
					{
						DateTime appTritonStonesRelease = Convert.ToDateTime(Version.GetVersionInfo().versionTime);

						// Already downloaded and not updated on the server since.
						if((ResourceBundlesDownloaded.ContainsKey(new_asset.Name) && 
							_serverMetaData[i].UpdatedAt != null && 
							ResourceBundlesDownloaded[new_asset.Name] >= _serverMetaData[i].UpdatedAt)

                            // OR the app was released after this bundle was last updated on the server.
						    || (!ResourceBundlesDownloaded.ContainsKey(new_asset.Name) && 
						        _serverMetaData[i].UpdatedAt != null && 
						        appTritonStonesRelease > _serverMetaData[i].UpdatedAt))
						{
							nonDownloaded.Add(new_asset);
						}
						else
						{
							Dictionary<string, DateTime> rbDownloaded = ResourceBundlesDownloaded;
							if (!rbDownloaded.ContainsKey(new_asset.Name))
							{
								rbDownloaded.Add(new_asset.Name, DateTime.UtcNow);
							}
							else
							{
								rbDownloaded[new_asset.Name] = DateTime.UtcNow;
							}
							queue.Add(new_asset);
							ResourceBundlesDownloaded = rbDownloaded;
						}
					}
					else
					{
						if (_serverMetaData[i].UpdatedAt != null && _serverMetaData[i].UpdatedAt > LastDownloadCheck.lastUpdate)
						{
							queue.Add(new_asset);
						}
					}
				}
			}

			for (int i = 0; i < queue.Count; i++)
			{
				if(queue[i].Dependencies.Count > 0)
				{
					List<LocalAssetData> dependencies = GatherDependencies(queue[i].Dependencies, nonDownloaded);
					for (int j = 0; j < dependencies.Count; j++)
					{
						if(!IsAssetQueued(dependencies[j])
							 && IsMetaDataValid(dependencies[j]) 
							 && !AssetLibrary.AssetCatalogue.ContainsValue(dependencies[j].Name))
						{
							queue.Add(dependencies[j]);
						}
					}
				}
			}

            LastDownloadCheck = new AssetDownloaderData(DateTime.UtcNow);

			AssetLibrary.NonDownloadedBundles = nonDownloaded;

			AssetDownloadQueue = queue;

			InitDownload(callback);
		}

		public static Dictionary<string, AssetTrigger.TriggerCondition> CheckForDownloads()
		{
			if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
			{
				Debug.Log("AssetDownloader - CheckForDownloads");
			}

			Dictionary<string, AssetTrigger.TriggerCondition> productIds = 
				new Dictionary<string, AssetTrigger.TriggerCondition>();
			List<LocalAssetData> queue = AssetDownloadQueue;

			//Loop backwards to remove queue'd assets from nonDownloadedBundles.
			for(int i = AssetLibrary.NonDownloadedBundles.Count - 1; i >= 0; i--)
			{
				LocalAssetData download_check = AssetLibrary.NonDownloadedBundles[i];

				if(IsAssetQueued(download_check))
				{
					continue;
				}
				if(!IsMetaDataValid(download_check))
				{
					continue;
				}

				string productId = string.Empty;
				AssetTrigger.TriggerCondition triggerCon = AssetTrigger.TriggerCondition.Required;
				if (AssetTrigger.IsBundleRequired(AssetLibrary.NonDownloadedBundles[i], false, ref productId, ref triggerCon))
				{
					queue.Add(AssetLibrary.NonDownloadedBundles[i]);
					AssetLibrary.NonDownloadedBundles.RemoveAt(i);
					if(!string.IsNullOrEmpty(productId) && !productIds.ContainsKey(productId))
					{
						productIds.Add(productId, triggerCon);
					}
				}
			}
			for (int i = 0; i < queue.Count; i++)
			{
				if(queue[i].Dependencies.Count > 0)
				{
					List<LocalAssetData> dependencies = GatherDependencies(queue[i].Dependencies, AssetLibrary.NonDownloadedBundles);
					if(dependencies.Count > 0)
					{
						for (int j = 0; j < dependencies.Count; j++)
						{
							if(!IsAssetQueued(dependencies[j]) 
								&& IsMetaDataValid(dependencies[j]) 
							  && !AssetLibrary.AssetCatalogue.ContainsValue(dependencies[j].Name))
							{
								queue.Add(dependencies[j]);
							}
						}
					}
				}
			}
			AssetDownloadQueue = queue;

			return productIds;
		}

		public static void InitDownload(System.Action callback)
		{
			if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
			{
				Debug.Log("AssetDownloader - Initialize Download");
			}

			if(!isInitialized)
			{
				Init(callback, true);
				return;
			}
			if(AssetDownloadQueue.Count > 0)
			{
				Instance.StartCoroutine(Download(callback));
			}
			else
			{
				if (Log.Validate(Log.Type.Server, Log.Verbosity.Info))
				{
					Debug.Log("AssetDownloader - Asset download queue is empty, aborting download.");
				}
				if(callback != null)
				{
					callback();
				}
			}
		}

		private static IEnumerator Download(System.Action callback)
		{
			if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
			{
				Debug.Log("AssetDownloader - Download");
			}

            isDownloading = true;

			overallProgress = 0f;
			completedSegments = 0;
            Dictionary<string, string[]> bundleContents = new Dictionary<string, string[]>();

            AssetLoader.ClearMemoryPool ();

            while(AssetDownloadQueue.Count > 0)
			{
				LocalAssetData metaData = AssetDownloadQueue[0];

				if(!string.IsNullOrEmpty(metaData.Description))
				{
					description = ScriptLocalization.Get(AssetDownloadQueue[0].Description);
				}

				WWW www = new WWW(GetBundlePlatformUrl(metaData));

				while(!www.isDone)
				{
					overallProgress = (www.progress / TotalSegments) + 
						(1f / ((float)TotalSegments / completedSegments));
					segmentProgress = www.progress;
					yield return null;
				}

                if(www.error != null)
                {
                    Debug.LogError("Bundle Download Exception : Error loading asset bundle: " + metaData.Name + " - Error: " + www.error);
                    AssetDownloadQueue.RemoveAt(0);
                }
                else
                {
                    Debug.Log("AssetDownloader - Downloaded Asset bundle = " + metaData.Name);
                    
                    bundleContents.Add(metaData.Name, www.assetBundle.GetAllAssetNames());
                    www.assetBundle.Unload(true);
                    FileIO.WriteToDisk(www.bytes, AssetDownloadQueue[0].Name + ".unity3d", "");
						
                    List<LocalAssetData> assetDownloadList = AssetDownloadQueue;
                    assetDownloadList.RemoveAt(0);
                    AssetDownloadQueue = assetDownloadList;
						
                    ++completedSegments;
                    yield return null;
                }
                www.Dispose();
			}

			foreach(KeyValuePair<string, string[]> bundle in bundleContents)
			{
				RecordAssets(bundle.Key, bundle.Value);
			}

			isDownloading = false;

			if(callback != null) callback();
		}

		private static bool IsMetaDataValid(LocalAssetData metaData)
		{
			return IsUrlValid(metaData)
				&& IsPlatformCompatible(metaData);
		}
			
		private static bool IsUrlValid(LocalAssetData metaData)
		{
			return !string.IsNullOrEmpty(GetBundlePlatformUrl(metaData));
		}

		private static bool IsPlatformCompatible(LocalAssetData metaData)
		{
			return metaData.Platforms.Contains(GetCurrentPlatform(false));
		}

		private static bool IsAssetQueued(LocalAssetData metaData)
		{
			bool queued = false;

			for (int i = 0; i < AssetDownloadQueue.Count; i++)
			{
				if(AssetDownloadQueue[i].Name == metaData.Name)
				{
					queued = true;
					break;
				}
			}

			return queued;
		}

		private static List<LocalAssetData> GatherDependencies(List<string> dependencies, List<LocalAssetData> metaData)
		{
			List<LocalAssetData> combined = new List<LocalAssetData>();
			for (int i = 0; i < dependencies.Count; i++)
			{
				for (int j = 0; j < metaData.Count; j++)
				{
					if(dependencies[i] == metaData[j].Name)
					{
						combined.Add(metaData[j]);
					}
				}
			}

			return combined;
		}

		private static string GetBundlePlatformUrl(LocalAssetData serverAsset)
		{
			if(string.IsNullOrEmpty(serverAsset.Category))
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder(ConfigController.Config.FileServerPrefix);
            sb.Append("/").Append(GetCurrentPlatform(false)).Append("/");

            sb.Append(serverAsset.Name).Append(".unity3d");

			return sb.ToString();
		}

		public static string GetCurrentPlatform(bool isBuild)
		{
			if(isBuild)
			{
#if UNITY_IOS
				return "IOS";
#elif UNITY_ANDROID
				return "Android";
#elif UNITY_WP8
				return "WP8";
#elif UNITY_WEBPLAYER
				return "Web";
#else
				return "Standalone";
#endif
			}
			else
			{
#if UNITY_IOS
				return "IOS";
#elif UNITY_ANDROID
				return "Android";
#elif UNITY_WP8
				return "WP8";
#elif UNITY_WEBPLAYER
				return "Web";
#else
				return "Standalone";
#endif
			}
		}

		public static void RecordAssets(string bundleName, string[] assetNames)
		{
			Dictionary<string, string> assetCatalogue = AssetLibrary.AssetCatalogue;
			for (int i = 0; i < assetNames.Length; i++)
			{
				string asset_name = assetNames[i];
				if (asset_name.Contains("/") || asset_name.Contains("."))
				{
					asset_name = assetNames[i].Substring(assetNames[i].LastIndexOf("/") + 1, 
						assetNames[i].IndexOf(".") - 1 - assetNames[i].LastIndexOf("/"));
				}


				if(assetCatalogue.ContainsKey(asset_name))
				{
					continue;
				}

				assetCatalogue.Add(asset_name, bundleName);
			}
			AssetLibrary.AssetCatalogue = assetCatalogue;

			Dictionary<string, List<string>> bundleCatalogue = AssetLibrary.BundleCatalogue;
			
			if(bundleCatalogue.ContainsKey(bundleName))
			{
				bundleCatalogue[bundleName] = new List<string>(assetNames);
			}
			else
			{
				bundleCatalogue.Add(bundleName, new List<string>(assetNames));
			}
			AssetLibrary.BundleCatalogue = bundleCatalogue;
		}

		private static T RetrieveFile<T>(string fileName, T fallBackFile)
		{
			if(!FileIO.FileExists(fileName, ""))
			{
				return fallBackFile;
			}

			return FileIO.Deserialize<T>(FileIO.ReadFromDisk<string>(fileName, ""));
		}
	}
}
