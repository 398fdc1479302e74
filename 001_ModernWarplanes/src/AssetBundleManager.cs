/*
 * Keeps a record of which assets sit in which asset bundle in an XML resource named BundleData,
 * and hands out AssetLoader components, cached by name, that fetch bundle elements, textures and
 * icons. At Start the manager reads every bundle node of that XML into the static bundleElements
 * list, storing each child element with its bundle name and version. onCreateNewBundle and
 * onCreateBundlePerObject build a table mapping names to bundles and pass it to SaveBundleInfo.
 * SaveBundleInfo replaces the bundle's node, raises its version and writes the XML back under the
 * Resources folder. Loaders are added to the manager's own GameObject, and Awake stores the
 * component in the static instance field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

public class AssetBundleManager : MonoBehaviour {
    /// <summary>
    /// Start clears this list before refilling it from the XML, so running Start again replaces the
    /// entries instead of adding duplicates.
    /// </summary>
    public static List<BundleElement> bundleElements = new List<BundleElement>();
    public static Dictionary<string, UnityEngine.Object > loadedObjects = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// All three load methods share this one cache keyed by asset name, so an element, a texture
    /// and an icon with the same name get the same loader. Nothing here ever removes an entry.
    /// </summary>
    public static Dictionary<string, AssetLoader > loaders = new Dictionary<string, AssetLoader>();

    public static AssetBundleManager instance;

	private static string xmlSource = string.Empty;

    public static string SecureProtocol = "https://";
    public static string Protocol = "http://";
    public static string baseUrl = "cdn.example/game/bundle/";
    public static string url { get {
        if(SocialNetwork.IsHttps)
        {
            return SecureProtocol + baseUrl;
        }

        return Protocol + baseUrl;
    }
    }

   

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Only the first request for a name creates a loader and starts its bundle coroutine. A later
    /// request with the same name gets the cached loader back, and its element is not handed to the
    /// loader by this method.
    /// </summary>
    public AssetLoader LoadAssetElement(AssetBundleElementToLoad element) {
        AssetDebugLog("LoadAssetElement has been invoked");
        AssetLoader loader;

        if (loaders.ContainsKey(element.name) == false) {
            loader = this.gameObject.AddComponent<AssetLoader>();
            loaders.Add(element.name, loader);
            loader.StartCoroutine(loader.LoadElementFromBundle(element));
        } else {
            loader = loaders[element.name];
        }

        return loader;
    }

    /// <summary>
    /// Unlike LoadAssetElement, this starts a new coroutine on every call, even when the loader was
    /// cached, so each request fetches again.
    /// </summary>
    public AssetLoader LoadTexture(TextureToLoad texture) {
        AssetDebugLog("LoadAssetElement has been invoked");
        AssetLoader loader;

        if (loaders.ContainsKey(texture.name) == false)
        {
            loader = this.gameObject.AddComponent<AssetLoader>();
            loaders.Add(texture.name, loader);
        } else {
            loader = loaders[texture.name];
        }
        loader.StartCoroutine(loader.LoadTextureFromWWW(texture));

        return loader;
    }

	/// <summary>
	/// Follows the same pattern as LoadTexture and starts a fresh coroutine on every call.
	/// </summary>
	public AssetLoader LoadIcon(IconToLoad icon)
	{
        AssetDebugLog("LoadAssetElement has been invoked");
        AssetLoader loader;

        if (loaders.ContainsKey(icon.name) == false)
        {
            loader = this.gameObject.AddComponent<AssetLoader>();
            loaders.Add(icon.name, loader);
        } else {
            loader = loaders[icon.name];
        }
        loader.StartCoroutine(loader.LoadIconFromWWW(icon));

        return loader;
	}

    /// <summary>
    /// Every selected object goes into the one named bundle. Names are keys in the Hashtable, so a
    /// second object with the same name throws ArgumentException, which is printed and skipped.
    /// </summary>
    public static void onCreateNewBundle(UnityEngine.Object[] elements, string bundleName) {
        if(elements.Length < 1) {
            Debug.LogError("0 objects selected");
            return;
        }
        Hashtable bundle = new Hashtable();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(GetXmlSource());

        foreach(UnityEngine.Object element in elements) {
            try {
                MonoBehaviour.print("Adding " + element.name + " in " + bundleName);
                bundle.Add(element.name, bundleName);
            } catch (ArgumentException) {
                MonoBehaviour.print("Failed to add " + element.name + " in " + bundleName);
            }
        }
        SaveBundleInfo(xmlDoc, bundle, bundleName);
    }

    /// <summary>
    /// Each object gets its own bundle named after it plus ".unity3d". The table is cleared after
    /// each save so the next node holds only one element. The same xmlDoc is reused, so each save
    /// builds on the earlier ones and rewrites the file.
    /// </summary>
    public static void onCreateBundlePerObject(UnityEngine.Object[] elements) {
        if(elements.Length < 1) {
            Debug.LogError("0 objects selected");
            return;
        }
        Hashtable bundle = new Hashtable();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(GetXmlSource());        

        foreach(UnityEngine.Object element in elements) {
            try {
                MonoBehaviour.print("Adding " + element.name);
                bundle.Add(element.name, element.name + ".unity3d");
                SaveBundleInfo(xmlDoc, bundle, element.name + ".unity3d");
                bundle.Clear();
            } catch (ArgumentException) {
                MonoBehaviour.print("Failed to add " + element.name);
            }
        }
    }

    /// <summary>
    /// bundleName serves both as the XPath in SelectSingleNode and as the new element's name, so it
    /// must be a valid XML name. Each key in the table becomes an empty child element.
    /// </summary>
    public static void SaveBundleInfo(XmlDocument xmlDoc, Hashtable bundle, string bundleName) {
        var root = xmlDoc.DocumentElement;
        var oldNode = root.SelectSingleNode(bundleName);
        // Version rule: an old node with version "3" gives 4. No old node, or one without the
        // attribute, gives 0.
        var version = 0;
        if (oldNode != null) {       
            MonoBehaviour.print("Deleting node");
            var oldVersion = oldNode.Attributes["version"];
            if (oldVersion == null) {
                MonoBehaviour.print("Can't find version in " + bundleName);
            } else {
                version = int.Parse(oldVersion.Value) + 1;
            }
            // The old node is removed before the new one is built, so the new node is appended at
            // the end of the root and never sits beside a copy.
            root.RemoveChild(oldNode);
        } else {
            MonoBehaviour.print("There is no node " + bundleName);
        }
        var bundleNode = xmlDoc.CreateNode(XmlNodeType.Element, bundleName, null);

        foreach(DictionaryEntry element in bundle) {
            var elementNode = xmlDoc.CreateElement(element.Key.ToString());
            bundleNode.AppendChild(elementNode);
        }

        var bundleVersion = xmlDoc.CreateAttribute("version");
        bundleVersion.Value = version.ToString();
        bundleNode.Attributes.Append(bundleVersion);

        root.AppendChild(bundleNode);

        // This writes to the project's Assets/Resources folder on disk, which is where
        // GetXmlSource reads BundleData from through Resources.Load.
        xmlDoc.Save(Application.dataPath + "/Resources/" + "BundleData.xml"); // overwrite it.
    }

    /// <summary>
    /// For each bundle node, the element name of each child becomes an asset name paired with that
    /// bundle's name and version.
    /// </summary>
    void Start() {
        bundleElements.Clear();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(GetXmlSource());
        var root = xmlDoc.DocumentElement;

        var nodes = root.ChildNodes;
        foreach(XmlNode node in nodes) {
            var elements = node.ChildNodes;
            var version_attribute = node.Attributes["version"];
            var version = 0;
            if (version_attribute == null) {
                MonoBehaviour.print("Can't find version");
            } else {
                // int.Parse throws if the attribute is not an integer, which stops the rest of the
                // load.
                version = int.Parse(version_attribute.Value);
            }
            foreach(XmlNode element in elements) {
                bundleElements.Add(new BundleElement(element.Name, node.Name, version));
            }       
        }               
    }

    /// <summary>
    /// Resources.Load returns null when the asset is missing, so reading .text would then throw
    /// NullReferenceException.
    /// </summary>
    static string GetXmlSource() {
        return Resources.Load<TextAsset>("BundleData").text;
    }

    /// <summary>
    /// The body is empty, so every call has no effect.
    /// </summary>
    public static void AssetDebugLog(string msg) {
    }
}

public class AssetBundleElementToLoad {
    public System.Action <UnityEngine.Object > handler;
    public string name;

    public AssetBundleElementToLoad(string newName, System.Action<UnityEngine.Object> completeHandler) {
        this.handler = completeHandler;
        this.name = newName;
    }
}

public class TextureToLoad {
    public Action<UnityEngine.Object> textureHandler;
    public string name;

    public TextureToLoad(string newName, System.Action<UnityEngine.Object> completeHandler) {
        this.name = newName;
        this.textureHandler = completeHandler;
    }
}

public class IconToLoad {
	public IconHandler iconHandler;
	public string name;
	public GameObject parent;
	/// <summary>
	/// Defaults to opaque white when no colour is given.
	/// </summary>
	public Color color = new Color(1f, 1f, 1f, 1f);

	public Texture loadedTexture;

    public IconToLoad(string newName, GameObject newParent, IconHandler handler) {
        this.name = newName;
        this.iconHandler = handler;
        this.parent = newParent;
    }

	public IconToLoad(string newName, IconHandler handler) {
		this.name = newName;
		this.iconHandler = handler;
	}

	public IconToLoad(string newName, GameObject newParent, IconHandler handler, Color newColor) {
		this.name = newName;
		this.iconHandler = handler;
		this.parent = newParent;
		this.color = newColor;
		// This constructor forces alpha to 1, while the texture-taking constructor below keeps
		// newColor's alpha as passed.
		this.color.a = 1;
	}

	public IconToLoad(string newName, GameObject newParent, Color newColor, Texture texture) {
		this.name = newName;
		this.parent = newParent;
		this.color = newColor;
		this.loadedTexture = texture;
	}

	/// <summary>
	/// "as Texture" gives null when the loaded object is not a Texture, and the handler is still
	/// called with this icon.
	/// </summary>
	public void OnTextureLoaded(UnityEngine.Object texture) {
		loadedTexture = texture as Texture;
		if (iconHandler != null) {
			iconHandler(this);
		}
	}
}

#region Bundle Asset Stuff
/// <summary>
/// This class is just for storing necessary information about
/// an asset store in an AssetBundle into a List
/// </summary>
public class BundleElement {
    /// <summary>
    /// Set only by the constructor and read through the getters below, so an entry never changes
    /// after Start builds it.
    /// </summary>
    string name;
    string bundle;
    int version;

    public BundleElement(string newName, string bundleName, int bundleVersion) {
        this.name = newName;
        this.bundle = bundleName;
        this.version = bundleVersion;
    }

    public string GetName() { return this.name; }
    public string GetBundle() { return this.bundle; }
    public int GetVersion() { return this.version; }
}
#endregion
