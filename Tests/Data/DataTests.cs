/*
 * Asset loading is checked against a throwaway data folder. WithData writes the given files under
 * a fresh temporary folder, points CYNETOR_DATA at it, runs the test and then removes both the
 * folder and the variable. One test reads text assets from a bundle's subfolder, reads from the
 * folder root when the bundle name is empty, and expects null for an unknown bundle. The other
 * test has the bundle service read a two-bundle manifest and expects it to signal progress for
 * each bundle and then failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tests.Framework;
using UnityEngine;
using Xunit;
using ZalroZa;

namespace Tests.Data
{
    public class DataTests : ContextTest
    {
        /// <summary>Runs the test over a data folder holding these files (path, text), named by CYNETOR_DATA.</summary>
        private static void WithData(Action test, params string[] files)
        {
            // The GUID gives each call its own folder, so repeated or overlapping runs never share
            // files.
            string folder = Path.Combine(Path.GetTempPath(), "cynetor-data-" + Guid.NewGuid());
            // The file arguments come in pairs: the relative path at i and that file's text at i +
            // 1.
            for (int i = 0; i < files.Length; i += 2)
            {
                string file = Path.Combine(folder, files[i]);
                // Parent folders are created first because paths such as
                // "gamedata_assets/JSON/Data/…" are nested.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, files[i + 1]);
            }
            Environment.SetEnvironmentVariable("CYNETOR_DATA", folder);
            try
            {
                test();
            }
            finally
            {
                // The cleanup runs in finally, so even a failing test leaves neither the variable
                // set nor the folder behind for the next test.
                Environment.SetEnvironmentVariable("CYNETOR_DATA", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TextAssetIsReadFromItsBundleOrUnbundled()
        {
            WithData(() =>
            {
                var loader = new LoadAssetService();
                // Assets are requested without an extension: this one is read from a .json file
                // inside the bundle folder, and the next one from a .txt file at the root.
                Assert.Equal("{ \"Constant_Define\": [] }", loader.LoadTextAsset("gamedata_assets", "JSON/Data/Common_Constant").text);
                Assert.Equal("{ \"fullPathHashs\": {} }", loader.LoadTextAsset(string.Empty, "JSON/Config/AnimatorConfig").text);
                Assert.Null(loader.LoadTextAsset("no_such_assets", "JSON/Data/Common_Constant"));
            },
            "gamedata_assets/JSON/Data/Common_Constant.json", "{ \"Constant_Define\": [] }",
            "JSON/Config/AnimatorConfig.txt", "{ \"fullPathHashs\": {} }");
        }

        [Fact]
        public void BundleServiceLoadsTheManifestBundlesAndSignalsProgressThenFailure()
        {
            WithData(() =>
            {
                var service = new AssetBundleService();
                var signals = new List<string>();
                // InvariantCulture keeps the progress text as "0.5" on any machine locale.
                service.bundleDownload.Bind(progress => signals.Add("progress " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                service.bundleDownloadDone.Bind(success => signals.Add("done " + success));
                service.initialized.Bind(success => signals.Add("initialized " + success));

                service.Initialize(true);
                // All signals are checked right after Initialize returns, so they are expected to
                // fire during the call. The progress values 0.5 and 1 are the shares of the
                // manifest's two bundles, and they come before the done and initialized failures.
                Assert.Equal(new[] { "progress 0.5", "progress 1", "done False", "initialized False" }, signals);
            },
            "AssetBundles.json", "{ \"bundles\": [ \"gamedata_assets\", \"ui_assets\" ] }",
            "gamedata_assets/JSON/Data/Common_Constant.json", "{}");
        }
    }
}
