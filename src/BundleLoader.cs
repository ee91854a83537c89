/*
 * Loads the sponsor asset bundle once per run. It reads a version number from the platform's
 * manifest URL, requests the bundle through Unity's cache under that version, and falls back to a
 * copy in StreamingAssets when the request fails. It then builds a persistent AdsImageManager
 * object and destroys itself. The static instance and isLoaded fields keep one loader alive. Both
 * requests are polled every quarter second and abandoned after maxRequestTime or when the device
 * has no network. iOS uses the IOS entries and every other platform uses the Android ones.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class BundleURL
{
    public string ManifestURL;
    public string AssetURL;
}

public sealed class BundleLoader : MonoBehaviour
{
    public BundleURL AndroidBundle;
    public BundleURL IOSBundle;
    public float maxRequestTime = 5f;//if the web request has exceed this time it consider timeout
    public static BundleLoader instance;
    public static bool isLoaded = false;
    /// <summary>
    /// Elapsed time is estimated by adding secondsDelay on each poll, not measured. The count
    /// carries over from the manifest request, so it is reset before the bundle request.
    /// </summary>
    float wwwTimeout;
    /// <summary>
    /// Once the manifest request sets this, the bundle download is skipped and the local copy is
    /// used.
    /// </summary>
    bool isTimeout;
    private float secondsDelay = 0.25f;
    uint assetVersion;
    AssetBundle loadedAssetBundle;

    public string assetName;
    // Use this for initialization

    private void Awake()
    {
        // A loader placed in a later scene after loading has finished removes itself. Destroy only
        // takes effect at the end of the frame, so the instance check below still runs; Start then
        // skips the download because isLoaded is true.
        if (isLoaded)
        {
            Destroy(gameObject);
        }

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (!isLoaded)
        {
            StartCoroutine(DownloadPrefabAssets(assetName));
        }       
    }

    IEnumerator GetVersionNumber()
    {
        string ManifestURL = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ManifestURL = IOSBundle.ManifestURL;
        }
        else
        {
            ManifestURL = AndroidBundle.ManifestURL;
        }

        using (WWW www = new WWW(ManifestURL))
        {
            while (!www.isDone)
            {
                wwwTimeout += secondsDelay;
                if (wwwTimeout >= maxRequestTime)
                {
                    isTimeout = true;
                    break;
                }

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    isTimeout = true;
                    break;
                }
                yield return new WaitForSeconds(secondsDelay);
            }

            if (isTimeout || !string.IsNullOrEmpty(www.error))
            {
                if(Debug.isDebugBuild && !string.IsNullOrEmpty(www.error)) Debug.Log("www has an error " + www.error);
                yield break;
            }

            if (Debug.isDebugBuild)
            {
                Debug.Log("Found Version ==> " + www.text + " <==");
                Debug.Log(" >" + www.text + "< Length: " + www.text.Length);
            }
            // The version is the six characters starting five after "CRC". For text "CRC: 123456",
            // the five characters "CRC: " are skipped and "123456" is read. If "CRC" is absent,
            // IndexOf returns -1 and reading starts at index 4.
            int crcStart = www.text.IndexOf("CRC");
            string version = www.text.Substring(crcStart + 5, 6);

            if (Debug.isDebugBuild)
            {
                Debug.Log("CRC Version ==> " + version + " <==");
            }
            // uint.Parse throws if those six characters are not all digits.
            assetVersion = uint.Parse(version);
        }
    }

    IEnumerator DownloadPrefabAssets(string assetName)
    {
        string AssetURL = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AssetURL = IOSBundle.AssetURL;
        }
        else
        {
            AssetURL = AndroidBundle.AssetURL;
        }

        // Requests that use the asset bundle cache must wait until Caching is ready.
        while (!Caching.ready)
            yield return 0;

        AssetBundle myLoadedAssetBundle = null;

        // Runs the manifest request to completion first, because the bundle request needs
        // assetVersion.
        yield return StartCoroutine(GetVersionNumber());
        if (Debug.isDebugBuild)
        {
            Debug.Log("Version = " + assetVersion);
        }

        if (!isTimeout)
        {
            wwwTimeout = 0f;

            // Passing a version lets Unity reuse a cached bundle with that version instead of
            // downloading it again; a CRC of 0 skips the checksum check.
            UnityWebRequest request = UnityWebRequest.GetAssetBundle(AssetURL, assetVersion, 0);
            request.Send();
            while (!request.isDone)
            {
                wwwTimeout += secondsDelay;
                if (wwwTimeout >= maxRequestTime)
                {
                    isTimeout = true;
                    break;
                }

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    isTimeout = true;
                    break;
                }
                yield return new WaitForSeconds(secondsDelay);
            }
            if (isTimeout || !string.IsNullOrEmpty(request.error))
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log(request.error);
                }
                // On failure the bundle stays null, which sends control to the local fallback
                // below.
                yield return 0;
            }
            else
                myLoadedAssetBundle = DownloadHandlerAssetBundle.GetContent(request);
            if(myLoadedAssetBundle != null && Debug.isDebugBuild)
            {
                Debug.Log("Asset Bundle Found");
            }
            else if(myLoadedAssetBundle == null && Debug.isDebugBuild)
            {
                Debug.Log("Asset Bundle Not Found");
            }
            request.Dispose();
        }

        if (myLoadedAssetBundle != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Caching From URL");
            }
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Caching From Local Data");
            }
            myLoadedAssetBundle = LoadLocalAssetBundle();
        }
        loadedAssetBundle = myLoadedAssetBundle;

        yield return 0;

        if (Debug.isDebugBuild)
        {
            Debug.Log(assetName + ((myLoadedAssetBundle == null) ? " was not" : " was") + " loaded successfully");
        }
        yield return 0;
        InitAssetBundleManager();
    }

    /// <summary>
    /// Loads StreamingAssets/IOS/&lt;assetName&gt; on iOS and Android/&lt;assetName&gt; elsewhere.
    /// It returns null when the file can't be loaded.
    /// </summary>
    AssetBundle LoadLocalAssetBundle()
    {
        string platform = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platform = "IOS";
        }
        else
        {
            platform = "Android";
        }

        var myLoadedAssetBundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.streamingAssetsPath, platform + "/" + assetName));
        if (myLoadedAssetBundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return null;
        }
        Debug.Log("Success to load AssetBundle!");
        return myLoadedAssetBundle;
    }

    /// <summary>
    /// Expects a loaded bundle holding at least one TextAsset; the text of the first one becomes
    /// the announcement link passed to AdsImageAssets.
    /// </summary>
    void InitAssetBundleManager()
    {
        GameObject newGO = new GameObject();
        newGO.name = "AdsImageManager";
        AdsImageAssets AIA = newGO.AddComponent<AdsImageAssets>();
        Sprite[] spriteCollection = loadedAssetBundle.LoadAllAssets<Sprite>();
        Debug.Log("A: " + spriteCollection.Length);
        string announcementLink = loadedAssetBundle.LoadAllAssets<TextAsset>()[0].text;
        Debug.Log("B: " + loadedAssetBundle.LoadAllAssets().Length);
        AIA.InitSponsorList(spriteCollection, announcementLink);
        DontDestroyOnLoad(newGO);

        FinishLoadBundle();
    }

    /// <summary>
    /// Setting isLoaded stops any later loader from downloading again; this loader's object is no
    /// longer needed once the manager exists.
    /// </summary>
    void FinishLoadBundle()
    {
        isLoaded = true;
        Destroy(gameObject);
    }
}
