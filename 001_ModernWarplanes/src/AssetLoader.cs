/*
 * Downloads one named resource over HTTP with Unity's WWW, stores the result in
 * AssetBundleManager.loadedObjects under that name, and passes it to every handler gathered in
 * onLoadComplete. Each Load coroutine first adds its handler, skips the download when the name is
 * already stored, and otherwise yields on the request; on an error it ends without calling any
 * handler. Kill disposes the request, removes resourceName from AssetBundleManager.loaders and
 * destroys the component, so each instance serves a single load. CancelLoad removes one handler
 * and ends the load once none is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetLoader : MonoBehaviour
{
	private string resourceName;

	private Action<Object> onLoadComplete;

	private WWW www;

	public static bool isAssetLoaderDebug = false;

	public static bool isEnableAssetCaching = true;

	public IEnumerator LoadIconFromWWW(IconToLoad texture)
	{
		resourceName = texture.name;
		// Handlers are combined rather than replaced, so several callers waiting on the same icon
		// are all called when it arrives.
		this.onLoadComplete = (Action<Object>)Delegate.Combine(this.onLoadComplete, new Action<Object>(texture.OnTextureLoaded));
		if (!AssetBundleManager.loadedObjects.ContainsKey(texture.name))
		{
			// An existing request on this component is reused, so a repeated call waits on the
			// same download instead of opening a second one.
			if (www == null)
			{
				www = new WWW(AssetBundleManager.url + "icons/" + texture.name + ".png");
			}
			yield return www;
			// www can be null here if Kill ran while the coroutine was waiting, as CancelLoad does
			// once its last handler is removed.
			if (www == null)
			{
				Kill();
				yield break;
			}
			if (www.error != null)
			{
				Kill();
				yield break;
			}
			// The request URL was url + "icons/" + name + ".png"; for the name "f16" that is url +
			// "icons/f16.png".
			AssetBundleManager.loadedObjects[texture.name] = www.texture;
		}
		Texture loadedTexture = AssetBundleManager.loadedObjects[texture.name] as Texture;
		ActionsUtil.TryCall<Object>(onLoadComplete, loadedTexture);
		Kill();
	}

	public IEnumerator LoadTextureFromWWW(TextureToLoad texture)
	{
		resourceName = texture.name;
		this.onLoadComplete = (Action<Object>)Delegate.Combine(this.onLoadComplete, texture.textureHandler);
		if (!AssetBundleManager.loadedObjects.ContainsKey(texture.name))
		{
			if (www == null)
			{
				if (isEnableAssetCaching)
				{
					// The bundle is requested with version 1, so a bundle already cached for that
					// URL and version is reused.
					www = WWW.LoadFromCacheOrDownload(AssetBundleManager.url + "textures/" + texture.name + ".unity3d", 1);
				}
				else
				{
					www = new WWW(AssetBundleManager.url + "textures/" + texture.name + ".unity3d");
				}
			}
			yield return www;
			if (www == null || www.error != null)
			{
				Kill();
				yield break;
			}
			AssetBundleManager.loadedObjects[texture.name] = www.assetBundle;
		}
		AssetBundle assetBundle = AssetBundleManager.loadedObjects[texture.name] as AssetBundle;
		// The handler runs only when textureHandler is bound to an instance; a handler made from a
		// static method has a null Target and is not called.
		if (onLoadComplete != null && texture.textureHandler != null && texture.textureHandler.Target != null)
		{
			ActionsUtil.TryCall<Object>(onLoadComplete, assetBundle.LoadAsset(texture.name));
		}
		Kill();
	}

	public IEnumerator LoadElementFromBundle(AssetBundleElementToLoad element)
	{
		resourceName = element.name;
		onLoadComplete = (Action<Object>)Delegate.Combine(onLoadComplete, element.handler);
		string elName = element.name;
		if (!AssetBundleManager.loadedObjects.ContainsKey(elName))
		{
			// The element's version becomes the cache version; it is 0 when no element in
			// bundleElements has this name.
			BundleElement bundleElem = GetBundleElementByName(elName);
			if (www == null)
			{
				if (isEnableAssetCaching)
				{
					www = WWW.LoadFromCacheOrDownload(AssetBundleManager.url + elName, bundleElem != null ? bundleElem.GetVersion() : 0);
				}
				else
				{
					www = new WWW(AssetBundleManager.url + elName);
				}
			}
			yield return www;
			if (www == null || www.error != null)
			{
				Kill();
				yield break;
			}
			AssetBundleManager.loadedObjects[elName] = www.assetBundle;
		}
		AssetBundle assetBundle = AssetBundleManager.loadedObjects[elName] as AssetBundle;
		// The asset inside the bundle is named after the bundle without its extension, so
		// "jet.unity3d" loads the asset "jet".
		onLoadComplete(assetBundle.LoadAsset(elName.Replace(".unity3d", string.Empty)));
		Kill();
	}

	/// <summary>
	/// Linear search returning the first element whose name matches, or null if none does.
	/// </summary>
	private BundleElement GetBundleElementByName(string name)
	{
		foreach (BundleElement item in AssetBundleManager.bundleElements)
		{
			Debug.Log(AssetBundleManager.bundleElements);
			if (item.GetName() == name)
			{
				return item;
			}
		}
		return null;
	}

	public void CancelLoad(Action<Object> onLoadCompleteCallback)
	{
		onLoadComplete = (Action<Object>)Delegate.Remove(onLoadComplete, onLoadCompleteCallback);
		// Once the last handler is gone while a request exists, the download is stopped and the
		// component destroyed.
		if (onLoadComplete == null && www != null)
		{
			Kill();
		}
	}

	/// <summary>
	/// False before a request starts, after it finishes, and after Kill clears it.
	/// </summary>
	public bool IsLoadingNow()
	{
		return www != null && !www.isDone;
	}

	private void Kill()
	{
		if (www != null)
		{
			www.Dispose();
			www = null;
		}
		// Removing the entry lets the manager start a new loader for this name later.
		AssetBundleManager.loaders.Remove(resourceName);
		UnityEngine.Object.Destroy(this);
	}

	private static void Log(string msg)
	{
		if (isAssetLoaderDebug)
		{
			Debug.Log(msg);
		}
	}
}
