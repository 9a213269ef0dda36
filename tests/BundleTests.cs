/*
 * Tests AssetsBundleManager end to end. Bundles are zip files written to disk, brought in either
 * by copying from the streaming assets folder or by downloading over HTTP from a local
 * HttpListener, and then loaded, unloaded and cleared. Each update helper clears the shared Events
 * list and records every callback as a line of text, so a test can compare the exact order of the
 * count, per-bundle, progress and finish calls. Each test begins with Game.Start. Unless it
 * expects a failure, it ends by checking that no "error:" line reached the game log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TORVILOR;
using UnityEngine;
using Xunit;

namespace DrawIn.Tests
{
    public class BundleTests
    {
        /// <summary>
        /// Static, so every test in the class uses the same list. Each update helper clears it
        /// first, so it holds only the callbacks of the latest update.
        /// </summary>
        static readonly List<string> Events = new List<string>();

        /// <summary>
        /// The source folder for the streaming-asset update. WriteBundles fills it with the Model,
        /// Scene and UI subfolders that the copy keeps.
        /// </summary>
        static string Streaming => Application.streamingAssetsPath + "/AssetsBundle";

        // A bundle file in the AssetBundle stand-in's form: a zip of asset files.
        static void WriteBundle(string path, string entry, string content)
        {
            // ZipFile.Open in Create mode neither creates parent folders nor accepts an existing
            // file. The folder is made first and any earlier file is deleted (a no-op when it is
            // absent), so a test can rewrite a bundle.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            // The using blocks dispose the writer before the archive, so the entry text is flushed
            // before the zip is finalised.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry).Open()))
            {
                writer.Write(content);
            }
        }

        static void WriteBundles(string folder)
        {
            // Writes one bundle per subfolder: a prefab with a sprite child, a plain text scene
            // and an atlas prefab. The tests depend on the names tree, level1 and common.
            WriteBundle(folder + "/Model/tree.assetbundle", "tree.prefab", "tree\n  leaf : UISprite(spriteName=\"leaf\")\n");
            WriteBundle(folder + "/Scene/level1.assetbundle", "level1.txt", "level 1");
            WriteBundle(folder + "/UI/common.assetbundle", "common.prefab", "common : UIAtlas\n");
        }

        /// <summary>
        /// Turns the three callbacks into lines such as "count 3", "Model/tree.assetbundle 1/3" and
        /// "finish True". The update has finished when the call returns, because the assertions
        /// follow with no wait.
        /// </summary>
        static void UpdateFromStreamingAssets()
        {
            Events.Clear();
            AssetsBundleManager.UpdateBundleFromStreamingAssets(
                (name, index, count) => Events.Add(name + " " + index + "/" + count),
                count => Events.Add("count " + count),
                success => Events.Add("finish " + success));
        }

        /// <summary>
        /// Progress is formatted with the invariant culture, so a half-way value reads "0.5"
        /// whatever the current culture is.
        /// </summary>
        static void UpdateFromWebService(string address)
        {
            Events.Clear();
            AssetsBundleManager.UpdateBundleFromWebService(
                (name, index, count) => Events.Add(name + " " + index + "/" + count),
                count => Events.Add("count " + count),
                success => Events.Add("finish " + success),
                progress => Events.Add("progress " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                address);
        }

        /// <summary>
        /// Binding to port 0 lets the operating system choose a free port. Stopping the probe
        /// releases that port, so the server can take it, or so nothing answers there in the
        /// failing-address test.
        /// </summary>
        static int FreeLoopbackPort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Serves the files of a folder on 127.0.0.1 until closed; the slow file's second half comes 3.5 s after its first.
        static HttpListener Serve(string folder, int port, string slow)
        {
            // HttpListener requires each prefix to end with a slash.
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // GetContext blocks until a request arrives. After Close it throws, and the catch ends
            // the background task.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    // Maps the request path onto the folder. For example, /Model/tree.assetbundle
                    // becomes served/Model/tree.assetbundle.
                    string file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                    if (File.Exists(file))
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        int half = 0;
                        // For the slow file, the first half is flushed and then the rest comes 3.5
                        // s later. For example, a 1000-byte file is sent as 500 bytes and then 500
                        // more. The update must wait for the whole body.
                        if (context.Request.Url.AbsolutePath == "/" + slow)
                        {
                            half = bytes.Length / 2;
                            context.Response.OutputStream.Write(bytes, 0, half);
                            context.Response.OutputStream.Flush();
                            Thread.Sleep(3500);
                        }
                        context.Response.OutputStream.Write(bytes, half, bytes.Length - half);
                    }
                    else
                    {
                        // Files that are missing get an empty 404 response. Close sends whichever
                        // response was built.
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void UpdateFromStreamingAssetsThenLoadsModelSceneAndAtlas()
        {
            // Streaming is built from Application.streamingAssetsPath, so the game is started
            // before any bundle is written.
            Game.Start();
            WriteBundles(Streaming);
            UpdateFromStreamingAssets();
            // The expected order: the count comes first, then each bundle with a 1-based index out
            // of the total, then the result.
            Assert.Equal(new[] { "count 3", "Model/tree.assetbundle 1/3", "Scene/level1.assetbundle 2/3", "UI/common.assetbundle 3/3", "finish True" }, Events);
            Assert.True(File.Exists(AssetsBundlePathSetting.ModelPath + "/tree.assetbundle"));

            Assert.NotNull(AssetsBundleManager.LoadModel("tree", "tree"));
            Assert.Contains("tree(Clone)\n  leaf sprite=leaf\n", Game.Show());
            Assert.True(AssetsBundleManager.LoadScene("level1"));
            UIAtlas atlas = AssetsBundleManager.LoadUIAtlas("common");
            Assert.NotNull(atlas);
            // A second load of the same atlas must return the cached object, not a new one.
            Assert.Same(atlas, AssetsBundleManager.LoadUIAtlas("common"));

            AssetsBundleManager.UnloadAllBundles();
            // The wait gives the unload time to take effect. The null check relies on Unity's
            // overloaded equality for destroyed objects.
            Game.Run("wait 0.1");
            Assert.True(atlas == null);
            Assert.NotNull(AssetsBundleManager.LoadModel("tree", "tree"));

            // ClearCache removes the whole bundle root. Loads made afterwards fail quietly, with
            // no error in the log.
            AssetsBundleManager.ClearCache();
            Assert.False(Directory.Exists(AssetsBundlePathSetting.AssetsBundleRootPath));
            Assert.Null(AssetsBundleManager.LoadModel("tree", "tree"));
            Assert.False(AssetsBundleManager.LoadScene("level1"));
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void UpdateFromWebServiceDownloadsEachBundleWithProgressHoweverLongItTakes()
        {
            Game.Start();
            string served = Path.Combine(Game.DataPath, "served");
            WriteBundles(served);
            // The manifest lists only two of the three bundles, after a line starting with '#'.
            // The count therefore reads 2, and level1 is never fetched, which is why LoadScene
            // fails later.
            File.WriteAllText(served + "/" + AssetsBundleUpdater.ManifestName, "# bundles\nModel/tree.assetbundle\nUI/common.assetbundle\n");
            int port = FreeLoopbackPort();
            HttpListener server = Serve(served, port, "Model/tree.assetbundle");
            try
            {
                // The finally block closes the server even if the update throws, which also ends
                // its loop.
                UpdateFromWebService("127.0.0.1:" + port);
            }
            finally
            {
                server.Close();
            }
            // Progress is reported after each bundle as the fraction done: 1 of 2 gives 0.5 and 2
            // of 2 gives 1. The slow tree bundle still appears once.
            Assert.Equal(new[] { "count 2", "Model/tree.assetbundle 1/2", "progress 0.5", "UI/common.assetbundle 2/2", "progress 1", "finish True" }, Events);
            Assert.NotNull(AssetsBundleManager.LoadModel("tree", "tree"));
            Assert.NotNull(AssetsBundleManager.LoadUIAtlas("common"));
            Assert.False(AssetsBundleManager.LoadScene("level1"));
            AssetsBundleManager.UnloadAllBundles();
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void SecondUpdateBringsNothingAndForceReplaceOverwrites()
        {
            Game.Start();
            WriteBundles(Streaming);
            UpdateFromStreamingAssets();
            // A second update from the same source has nothing new to copy, so only "count 0" and
            // "finish True" are recorded.
            UpdateFromStreamingAssets();
            Assert.Equal(new[] { "count 0", "finish True" }, Events);

            string tree = AssetsBundlePathSetting.ModelPath + "/tree.assetbundle";
            string stray = AssetsBundlePathSetting.ModelPath + "/rock.assetbundle";
            // Overwrites one bundle and adds a file that streaming assets lack. The forced replace
            // must restore the first and delete the second.
            File.WriteAllText(tree, "old");
            File.WriteAllText(stray, "old");
            AssetsBundleManager.ForceReplaceBundleFromStreamingAssets();
            Assert.Equal(File.ReadAllBytes(Streaming + "/Model/tree.assetbundle"), File.ReadAllBytes(tree));
            Assert.False(File.Exists(stray));
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void MissingBundleOrAssetLoadsNothing()
        {
            Game.Start();
            WriteBundles(Streaming);
            UpdateFromStreamingAssets();
            // Covers a missing bundle, a missing asset inside an existing bundle, a missing scene
            // and a missing atlas. Each must give null or false, and no clone may appear.
            Assert.Null(AssetsBundleManager.LoadModel("rock", "rock"));
            Assert.Null(AssetsBundleManager.LoadModel("tree", "rock"));
            Assert.False(AssetsBundleManager.LoadScene("level2"));
            Assert.Null(AssetsBundleManager.LoadUIAtlas("fonts"));
            Assert.DoesNotContain("(Clone)", Game.Show());
            AssetsBundleManager.UnloadAllBundles();
        }

        [Fact]
        public void WebAddressThatDoesNotAnswerFinishesUnsuccessfully()
        {
            Game.Start();
            // Nothing listens on this port, so the connection fails. The expected result is a lone
            // "finish False", an error line naming the address, and no bundle root created.
            string address = "127.0.0.1:" + FreeLoopbackPort();
            UpdateFromWebService(address);
            Assert.Equal(new[] { "finish False" }, Events);
            Assert.Contains("error: AssetsBundleUpdater: update from " + address + " failed", Game.Log());
            Assert.False(Directory.Exists(AssetsBundlePathSetting.AssetsBundleRootPath));
        }
    }
}
