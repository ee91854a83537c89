/*
 * Sponsor artwork arrives as a zip bundle of named empty PNG entries plus announcement.txt holding
 * a link. A loopback HTTP listener serves either a manifest or that bundle. BundleLoader fetches
 * and loads the bundle, falling back to a copy in streaming assets when the download fails. Reader
 * components then pick a sprite by sponsor, ad type and image id, and the loading screen cycles
 * through the loading_ sprites.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SponsorTests : World
{
    /// <summary>
    /// Names follow a type_sponsor_index pattern, which the readers match against.
    /// </summary>
    static readonly string[] Sprites = { "loading_jnt_1", "loading_oppo_1", "loading_melritec_1", "poster_jnt_1", "carboard_oppo_2", "poster_announcement_1" };

    static byte[] Bundle(string link)
    {
        var data = new MemoryStream();
        using (var zip = new ZipArchive(data, ZipArchiveMode.Create))
        {
            foreach (var s in Sprites) zip.CreateEntry(s + ".png");
            using (var w = new StreamWriter(zip.CreateEntry("announcement.txt").Open())) w.Write(link);
        }
        return data.ToArray();
    }

    /// <summary>The sponsor server, on this machine only: the manifest, else the bundle.</summary>
    static HttpListener Serve(out string url, byte[] bundle)
    {
        // Binding to port 0 lets the OS pick a free port; the listener is stopped so HttpListener
        // can take that port.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var c = await server.GetContextAsync();
                // Paths ending in .manifest get a fixed text reply; every other path gets the
                // bundle bytes.
                await c.Response.OutputStream.WriteAsync(c.Request.Url.AbsolutePath.EndsWith(".manifest") ? Encoding.UTF8.GetBytes("CRC: 2843511938") : bundle);
                c.Response.Close();
            }
        });
        return server;
    }

    static BundleLoader Loader(string url)
    {
        // isLoaded is static, so it is cleared before each loader starts.
        BundleLoader.isLoaded = false;
        var loader = new GameObject("BundleLoader").AddComponent<BundleLoader>();
        loader.AndroidBundle = new BundleURL { ManifestURL = url + "sponsor.manifest", AssetURL = url + "sponsor" };
        loader.assetName = "sponsor";
        return loader;
    }

    static T Reader<T>(SponsorID id, SponsorAdsType type, string image) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.AddComponent<SpriteRenderer>(); go.AddComponent<Image>();
        var r = go.AddComponent<T>();
        Engine.Wire(r, "SponsorID", id); Engine.Wire(r, "SponsorType", type); Engine.Wire(r, "ImageID", image);
        return r;
    }

    [Fact]
    public void TheDownloadedBundleFillsTheSponsorImagesAndTheLoadingBannerCycles()
    {
        using var server = Serve(out string url, Bundle("http://127.0.0.1/news"));
        // Reachability is set so the loader tries the network instead of the local file.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        var scene = FirstScene.Build();
        var loader = Loader(url);
        Engine.Run(1f);

        Assert.True(BundleLoader.isLoaded);
        // The loader removes itself once done, and a destroyed Unity object converts to false.
        Assert.False(loader);
        Assert.Equal("http://127.0.0.1/news", AdsImageAssets.announcementURL);

        var poster = Reader<AdsImageReader>(SponsorID.jnt, SponsorAdsType.poster, "1");
        var billboard = Reader<TextureImageReader>(SponsorID.oppo, SponsorAdsType.carboard, "2");
        var announcement = Reader<AnnouncementImageReader>(SponsorID.announcement, SponsorAdsType.poster, "1");
        // No sprite named poster_oppo_9 exists, so this reader keeps no sprite.
        var unmatched = Reader<AdsImageReader>(SponsorID.oppo, SponsorAdsType.poster, "9");
        Engine.Step();
        Assert.Equal("poster_jnt_1", poster.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("carboard_oppo_2", billboard.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("poster_announcement_1", announcement.GetComponent<Image>().sprite.name);
        Assert.Null(unmatched.GetComponent<SpriteRenderer>().sprite);

        var banner = scene.LoadingFull.GetComponentInChildren<Image>();
        UIEvent.ShowLoading(); // the screen came before the bundle: this first time it only finds it
        Assert.Null(banner.sprite);
        // The next four calls show three different loading_ sprites, and the fourth wraps back to
        // the first, so the banner cycles through the three in order.
        var shown = Enumerable.Range(0, 4).Select(_ => { UIEvent.ShowLoading(); return banner.sprite.name; }).ToArray();
        Assert.Equal(3, shown.Take(3).Distinct().Count(n => n.StartsWith("loading_")));
        Assert.Equal(shown[0], shown[3]);
    }

    [Fact]
    public void WithoutNetworkTheLocalBundleIsLoaded()
    {
        string local = Path.Combine(Application.streamingAssetsPath, "Android", "sponsor");
        Directory.CreateDirectory(Path.GetDirectoryName(local));
        File.WriteAllBytes(local, Bundle("local"));
        try
        {
            // Nothing in this test serves port 9, so the download fails and the bundle written to
            // streaming assets is loaded instead. The finally block deletes that file so later
            // tests do not find it.
            Loader("http://127.0.0.1:9/");
            Engine.Run(1f);
            Assert.True(BundleLoader.isLoaded);
            Assert.Equal("local", AdsImageAssets.announcementURL);
        }
        finally { File.Delete(local); }
    }
}
