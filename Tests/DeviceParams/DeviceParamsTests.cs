/*
 * The device parameter service is run against a test server that asks unknown devices for a bench.
 * The test checks that Launch creates a PerformanceTester object, which stores its frame count and
 * version in PlayerPrefs. The callback then receives typed values for the medium tier, and the
 * tester object is gone one step later.
 */
using System.Collections.Generic;
using DeviceParams;
using Tests.Network;
using UnityEngine;
using Xunit;

namespace Tests.DeviceParams
{
    public class DeviceParamsTests : ServerTest
    {
        [Fact]
        public void LaunchRunsTheBenchTheServerAsksForAndHandsItsTypedParameters()
        {
            server.benchUnknownDevices = true;
            DeviceParamsService service = Start<DeviceParamsService>();
            Dictionary<string, object> parameters = null;

            service.Launch(result => parameters = result);
            // The test first waits for the tester to exist, so the parameters awaited next are
            // known to come after a bench.
            RunUntil(() => GameObject.Find("PerformanceTester") != null);
            RunUntil(() => parameters != null);

            // The bench ran 5 s of frames at 60 per second: the medium tier, where the screen alone gives the high one.
            Assert.InRange(PlayerPrefs.GetInt("PerformanceTester_TestFrameCount"), 295, 305);
            Assert.Equal(1, PlayerPrefs.GetInt("PerformanceTester_TestVersion"));
            Assert.True(PerformanceTester.TestPerformed);
            Assert.Equal(true, parameters["FX_Halo"]);
            Assert.Equal(30, parameters["Target_Frame_Rate"]);
            Assert.Equal(0.85f, parameters["Render_Scale"]);
            Assert.Equal(new[] { "B" }, parameters["Post_Effects"]);
            Assert.Equal("FxLibraries/Medium/", parameters["Fx_Library_Override_Root"]);
            // The tester object is expected to be gone only after one more engine step.
            EngineLoop.Step();
            Assert.Null(GameObject.Find("PerformanceTester"));
        }

    }
}
