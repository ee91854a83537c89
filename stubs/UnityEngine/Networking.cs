// Stand-in for Unity's web requests and asset bundles (UnityEngine.WWW, Caching, AssetBundle,
// UnityEngine.Networking.UnityWebRequest and DownloadHandlerAssetBundle). A request reaches only this
// machine (a loopback address, such as a test's own server on 127.0.0.1); any other host answers
// with an error. The answer has come by the first frame after the request; Unity's bundle cache is
// not kept. An asset bundle is a plain zip archive of named assets: a ".txt" entry is a TextAsset
// with its text, any other entry a blank Sprite named after the entry (the art is missing).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        internal static byte[] Get(string url, out string error)
        {
            error = null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) { error = "Malformed URL"; return null; }
            if (!uri.IsLoopback) { error = "Cannot resolve destination host"; return null; }
            try
            {
                using (var answer = client.GetAsync(uri).GetAwaiter().GetResult())
                {
                    if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                    return answer.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e) { error = e.Message; return null; }
        }
    }

    public class AsyncOperation : YieldInstruction { }

    public sealed class WWW : IDisposable
    {
        readonly byte[] data;
        public WWW(string url) { data = Http.Get(url, out var e); error = e; }
        public bool isDone => true;
        public string error { get; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public static class Caching
    {
        public static bool ready => true;
    }

    public sealed class AssetBundle : Object
    {
        readonly Object[] assets;
        AssetBundle(Object[] assets) { this.assets = assets; }

        /// <summary>Null when the data is no bundle, as Unity gives.</summary>
        internal static AssetBundle Load(byte[] data)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    return new AssetBundle(zip.Entries.Select(Asset).ToArray());
            }
            catch (InvalidDataException) { return null; }
        }

        static Object Asset(ZipArchiveEntry entry)
        {
            string name = Path.GetFileNameWithoutExtension(entry.Name);
            if (Path.GetExtension(entry.Name) != ".txt") return new Sprite { name = name };
            using (var reader = new StreamReader(entry.Open())) return new TextAsset(reader.ReadToEnd()) { name = name };
        }

        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? Load(File.ReadAllBytes(path)) : null;
        public Object[] LoadAllAssets() => assets.ToArray();
        public T[] LoadAllAssets<T>() where T : Object => assets.OfType<T>().ToArray();
    }
}

namespace UnityEngine.Networking
{
    public sealed class UnityWebRequest
    {
        readonly string url;
        internal byte[] data;
        UnityWebRequest(string url) { this.url = url; }

        public string error { get; private set; }
        public bool isDone { get; private set; }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri);

        public AsyncOperation Send()
        {
            data = Http.Get(url, out var e);
            error = e;
            isDone = true;
            return new AsyncOperation();
        }

        public void Dispose() { }
    }

    public static class DownloadHandlerAssetBundle
    {
        /// <summary>The downloaded bundle, or null when the request failed or gave no bundle.</summary>
        public static AssetBundle GetContent(UnityWebRequest www) =>
            www.isDone && www.error == null ? AssetBundle.Load(www.data) : null;
    }
}
