using System;
using System.Collections.Generic;
using System.IO;
using Json.Parser;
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
            string folder = Path.Combine(Path.GetTempPath(), "cynetor-data-" + Guid.NewGuid());
            for (int i = 0; i < files.Length; i += 2)
            {
                string file = Path.Combine(folder, files[i]);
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
                Environment.SetEnvironmentVariable("CYNETOR_DATA", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TextAssetIsReadByBundleAndPathAndItsFieldsLeniently()
        {
            WithData(() =>
            {
                var loader = new LoadAssetService();
                TextAsset asset = loader.LoadTextAsset("gamedata_assets", "JSON/Data/Common_Constant");
                JSON constants = JSON.CreateFromText(asset.text);
                List<JSON> rows = constants.ToJSONList("Constant_Define");

                Assert.Equal("4252285183", rows[0].ToString("Variable_CRC"));
                Assert.Equal(4252285183u, rows[0].ToUInt("Variable_CRC"));
                Assert.Equal(819053055u, rows[1].ToUInt("Variable_CRC"));
                Assert.Equal(0.25f, rows[0].ToFloat("Value"));
                Assert.Equal("2", rows[1].ToString("Value"));
                Assert.True(rows[0].ToBoolean("Starting"));
                Assert.False(rows[1].ToBoolean("Starting"));

                Assert.Equal(0, rows[0].ToInt("Missing"));
                Assert.Equal("", rows[0].ToString("Missing"));
                Assert.Empty(rows[0].ToJSONList("Missing"));
                Assert.Null(rows[0].ToJSON("Missing"));

                JSON animator = JSON.CreateFromText(loader.LoadTextAsset(string.Empty, "JSON/Config/AnimatorConfig").text);
                Assert.Equal(new List<int> { -1, 7 }, animator.ToJSON("fullPathHashs").ToIntList("0"));
                Assert.Null(loader.LoadTextAsset("gamedata_assets", "JSON/Data/Nothing"));
                Assert.Null(loader.LoadTextAsset("no_such_assets", "JSON/Data/Common_Constant"));

                Assert.Same(asset, loader.LoadTextAsset("gamedata_assets", "JSON/Data/Common_Constant"));
                loader.DoneWith("JSON/Data/Common_Constant");
                Assert.NotSame(asset, loader.LoadTextAsset("gamedata_assets", "JSON/Data/Common_Constant"));
            },
            "gamedata_assets/JSON/Data/Common_Constant.json",
            "{ \"Constant_Define\": [ { \"Variable_CRC\": 4252285183, \"Value\": \"0.25\", \"Starting\": 1 }, { \"Variable_CRC\": \"819053055\", \"Value\": 2.0, \"Starting\": \"false\" } ] }",
            "JSON/Config/AnimatorConfig.txt",
            "{ \"fullNamePaths\": { \"0\": [ \"Base.Idle\", \"Base.Run\" ] }, \"fullPathHashs\": { \"0\": [ -1, \"7\" ] } }");
        }

        [Fact]
        public void BundleServiceLoadsTheManifestBundlesAndSignalsProgressThenFailure()
        {
            WithData(() =>
            {
                var service = new AssetBundleService();
                var signals = new List<string>();
                service.bundleDownload.Bind(progress => signals.Add("progress " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                service.bundleDownloadDone.Bind(success => signals.Add("done " + success));
                service.initialized.Bind(success => signals.Add("initialized " + success));

                service.Initialize(true);
                Assert.Equal(new[] { "progress 0.5", "progress 1", "done False", "initialized False" }, signals);
            },
            "AssetBundles.json", "{ \"bundles\": [ \"gamedata_assets\", \"ui_assets\" ] }",
            "gamedata_assets/JSON/Data/Common_Constant.json", "{}");
        }
    }
}
