/*
 * Loads images by address for callers, serving them from a PNG file under the app's persistent
 * data folder when one exists and otherwise downloading them with WWW and writing the result
 * there. One manager component, created on first use of instance, keeps one pending entry per
 * address. A caller asking for an address that is already loading is queued onto that entry
 * instead of starting a second load. When the load ends, each queued success or failure callback
 * runs with its own sender, and the entry is removed so a later request starts fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MelriRia
{

public class CachingManager : MonoBehaviour
{
	private static CachingManager mInstance;

	/// <summary>
	/// Maps an address to its in-flight entry; an address is present only from its first request
	/// until its callbacks have run.
	/// </summary>
	private Dictionary<string, CachingManagerDownloadRequests> pendingTextures = new Dictionary<string, CachingManagerDownloadRequests>();

	public static CachingManager instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Create();
			}
			return mInstance;
		}
	}

	public static CachingManager SharedCachingManager()
	{
		return mInstance;
	}

	private void Start()
	{
		mInstance = this;
	}

	private void Awake()
	{
		mInstance = this;
	}

	public void LoadImageFromCacheOrWeb(string imageURL, object sender, Action<Texture2D, object> onComplete, Action<object> onFaliure)
	{
		StartCoroutine(LoadImageFromCacheOrWebRoutine(imageURL, sender, onComplete, onFaliure));
	}

	/// <summary>
	/// The first request for an address records its callbacks and performs the load; later requests
	/// made while that entry exists add their callbacks to it and end at once. The callback,
	/// failure callback and sender are always appended together, so the three lists stay aligned by
	/// index.
	/// </summary>
	private IEnumerator LoadImageFromCacheOrWebRoutine(string imageURL, object sender, Action<Texture2D, object> onComplete, Action<object> onFaliure)
	{
		lock(this)
		{
			if (pendingTextures.ContainsKey(imageURL))
			{
				CachingManagerDownloadRequests currentRequest;
				pendingTextures.TryGetValue(imageURL, out currentRequest);
				currentRequest.onCompletes.Add(onComplete);
				currentRequest.sender.Add(sender);
				currentRequest.onFailures.Add(onFaliure);

				yield break;
			}
			else
			{
				CachingManagerDownloadRequests newDownloadRequest = new CachingManagerDownloadRequests();
				newDownloadRequest.onCompletes.Add(onComplete);
				newDownloadRequest.sender.Add(sender);
				newDownloadRequest.onFailures.Add(onFaliure);

				pendingTextures.Add(imageURL, newDownloadRequest);
			}
		}

		bool didLoadFromCache = false;
		// A cached file that decodes to an invalid texture is deleted and the code falls through
		// to the download, so a bad file is replaced rather than served again.
		if (hasImageInCache(imageURL))
		{
			Texture2D cachedImage = LoadImageFromCache(Application.persistentDataPath + "/asset" + urlHash(imageURL));
			if (isValidTexture(cachedImage))
			{
				didLoadFromCache = true;
				completeAllPendingRequestsForURL(cachedImage, imageURL);
				yield break;
			}
			else
			{
				LogManager.instance.LogError("Found invalid image in cache file nmae ="+urlHash(imageURL));
				didLoadFromCache = false;
				System.IO.File.Delete(Application.persistentDataPath + "/asset" + urlHash(imageURL));
			}
		}

		if (!didLoadFromCache)
		{
			string fileName = "asset" + urlHash(imageURL);
			string path = Application.persistentDataPath + "/" + fileName;
			using (WWW download = new WWW(imageURL))
			{
				yield return download;
				
				// Success needs both no error and a valid texture. The PNG is written before the
				// callbacks run, and a failed write is only logged, so callers still receive the
				// texture.
				if (download.error == null && isValidTexture(download.texture))
				{
					Texture2D webTexture = download.texture;
					
					WriteImageToCache(path, webTexture);
					
					completeAllPendingRequestsForURL(webTexture, imageURL);
				}
				else
				{
					if (download.error != null)
					{
						LogManager.instance.LogError(string.Concat(new object[]
						{
							"MemoryCacheNew: Error: ",
							download.error,
							"  ",
							imageURL
						}));
					}
					else
					{
						LogManager.instance.LogError(string.Concat(new object[]
						{
							"MemoryCacheNew: Invalid Texture : imageURL:",
							imageURL,
							" "
						}));
					}
					failAllPendingRequestsForURL(imageURL);
				}
			}
			yield break;
		}
		yield break;
	}

	private void WriteImageToCache(string path, Texture2D texture)
	{
		byte[] bytes = texture.EncodeToPNG();
		try
		{
			using (FileStream file = new FileStream(path, FileMode.Create))
			{
				BinaryWriter writer = new BinaryWriter(file);
				writer.Write(bytes);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Cache Manager failed writing to memory, will return texture without saving it: Exception=" + e.Message);
		}
	}

	public bool hasImageInCache(string imageURL)
	{
		if (File.Exists(Application.persistentDataPath + "/asset" + urlHash(imageURL)) == true)
		{
			return true;
		}
		return false;
	}

	// The cache file's number for an address, the same in every launch (string.GetHashCode can differ from one launch to the next).
	private static int urlHash(string imageURL)
	{
		// int arithmetic wraps on overflow (unchecked by default), so long addresses can give
		// negative numbers and file names such as asset-123. Example: for "ab" the hash is 97
		// after 'a', then 97*31+98 = 3105 after 'b', giving the file asset3105.
		int hash = 0;
		foreach (char c in imageURL)
		{
			hash = hash * 31 + c;
		}
		return hash;
	}

	private Texture2D LoadImageFromCache(string path)
	{
		using (FileStream file = new FileStream(path, FileMode.Open))
		{
			BinaryReader reader = new BinaryReader(file);

			FileInfo info = new FileInfo(path);
			byte[] bytes = reader.ReadBytes((int)info.Length);
			Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			texture.LoadImage(bytes);
			return texture;
		}
	}

	private void failAllPendingRequestsForURL(string imageURL)
	{
		lock (this)
		{
			CachingManagerDownloadRequests requests = null;
			pendingTextures.TryGetValue(imageURL, out requests);
			// Null failure callbacks are skipped, and each non-null one gets the sender recorded
			// at the same index.
			for (int i = 0; i < requests.onFailures.Count; i++)
			{
				if (requests.onFailures[i] != null)
				{
					requests.onFailures[i](requests.sender[i]);
				}
			}
			pendingTextures.Remove(imageURL);
		}
	}

	private void completeAllPendingRequestsForURL(Texture2D texture, string imageURL)
	{
		lock (this)
		{
			CachingManagerDownloadRequests requests = null;
			pendingTextures.TryGetValue(imageURL, out requests);
			for (int i = 0; i < requests.onCompletes.Count; i++)
			{
				if (requests.onCompletes[i] != null)
				{
					requests.onCompletes[i](texture, requests.sender[i]);
				}
			}
			pendingTextures.Remove(imageURL);
		}
	}

	private bool isValidTexture(Texture2D texture)
	{
		// Only a texture measuring exactly 8 by 8 counts as invalid; any other size, including 8
		// by 16, passes.
		return texture.width != 8 || texture.height != 8;
	}

	private static CachingManager Create()
	{
		GameObject gameObject = new GameObject("Caching Manager");
		return gameObject.AddComponent<CachingManager>();
	}
}

/// <summary>
/// One in-flight address: the waiting callers' senders, success callbacks and failure callbacks,
/// kept as parallel lists read by the same index.
/// </summary>
public class CachingManagerDownloadRequests
{
	public List<object> sender = new List<object>();

	public List<Action<Texture2D, object>> onCompletes = new List<Action<Texture2D, object>>();

	public List<Action<object>> onFailures = new List<Action<object>>();
}
}
