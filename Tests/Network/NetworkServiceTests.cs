/*
 * Runs NetworkService and DeviceParamsService against ServerTest's per-test game server, using
 * models whose SyncModel names the server either answers or refuses. Replies arrive
 * asynchronously, so each test pumps frames with RunUntil until its condition holds. The checks
 * cover a successful pull into models, the denied signals with their failing callbacks, and a
 * request held while the connection is lost and sent again once it is back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DeviceParams;
using UnityEngine;
using Valmetec.Model;
using Valmetec.Network;
using Xunit;

namespace Tests.Network
{
    [SyncModel(name = "connection")]
    public class TestConnectionModel : AbstractStateModel
    {
        [SyncProperty]
        public TestPlayerModel player { get; set; }
    }

    [SyncModel(name = "player")]
    public class TestPlayerModel : AbstractStateModel
    {
        [SyncProperty]
        public string id { get; set; }

        [SyncProperty]
        public int playerLevel { get; set; }

        [SyncProperty]
        public Dictionary<uint, int> itemIdToQuantity { get; set; }
    }

    /// <summary>
    /// The server refuses this name, so pulling this model raises pullDenied.
    /// </summary>
    [SyncModel(name = "player/unknown")]
    public class UnknownModel : AbstractStateModel
    {
    }

    public class NetworkServiceTests : ServerTest
    {
        [Fact]
        public void InitPullsTheConnectionIntoItsModelsAndConnectsOnTheMainThread()
        {
            NetworkService network = Start<NetworkService>();
            TestPlayerModel player = new TestPlayerModel();
            TestConnectionModel connection = new TestConnectionModel { player = player };
            int connectedThread = -1;
            network.connected.Bind(success => connectedThread = Thread.CurrentThread.ManagedThreadId);

            // Init returns before the connection exists; connected is then raised on the thread
            // that pumps the frames, which is the test's own thread.
            network.Init(connection);
            Assert.False(network.IsInit());
            RunUntil(() => network.IsInit());

            Assert.Equal(Thread.CurrentThread.ManagedThreadId, connectedThread);
            // The connection ends READY while its player stays at INITALIZE, yet the player is the
            // same object that was passed in and now carries the pulled id, level and item
            // quantity.
            Assert.Equal(ModelState.READY, connection.state);
            Assert.Same(player, connection.player);
            Assert.Equal(ModelState.INITALIZE, player.state);
            Assert.Equal(PlayerPrefs.GetString("GUID"), player.id);
            Assert.Equal(1, player.playerLevel);
            Assert.Equal(1000, player.itemIdToQuantity[2525254800]);
        }

        [Fact]
        public void RefusedActivityAndPullFireTheirDeniedSignalsAndFail()
        {
            NetworkService network = Start<NetworkService>();
            List<string> seen = new List<string>();
            network.activityDenied.Bind(denied => seen.Add("activityDenied"));
            network.pullDenied.Bind(denied => seen.Add("pullDenied"));
            UnknownModel model = new UnknownModel();

            // Each refusal raises its denied signal before the call's own callback reports False,
            // and the refused pull leaves the model's state unchanged.
            network.PushActivity(new Activity("mission.unknown", new Dictionary<string, object>(), false), success => seen.Add("activity " + success));
            RunUntil(() => seen.Count == 2);
            network.PullModel(model, null, success => seen.Add("pull " + success), false);
            RunUntil(() => seen.Count == 4);

            Assert.Equal(new[] { "activityDenied", "activity False", "pullDenied", "pull False" }, seen);
            Assert.Equal(ModelState.INITALIZE, model.state);
        }

        [Fact]
        public void UnansweredActivityWaitsForResendThenTheConnectionIsBack()
        {
            DeviceParamsService deviceParams = Start<DeviceParamsService>();
            NetworkService network = deviceParams.GetService<NetworkService>();
            List<string> seen = new List<string>();
            network.connectionLost.Bind(lost => seen.Add("lost"));
            network.connectionBack.Bind(back => seen.Add("back"));
            Dictionary<string, object> parameters = null;
            // A server that is created and disposed at once leaves a URL that nothing answers.
            using (GameServer.Server closed = new GameServer.Server())
            {
                Environment.SetEnvironmentVariable(NetworkService.SERVER_URL_SETTING, closed.url);
            }

            // The launch raises connectionLost, and parameters are still null 10 frames later, so
            // the request is held rather than failed.
            deviceParams.Launch(result => parameters = result);
            RunUntil(() => seen.Count == 1);
            EngineLoop.RunFrames(10);
            Assert.Null(parameters);

            // With the URL pointed at the live server, Resend lets the held request through:
            // connectionBack follows, and the parameters arrive with a target frame rate of 60 and
            // benchmarking off.
            Environment.SetEnvironmentVariable(NetworkService.SERVER_URL_SETTING, server.url);
            network.Resend();
            RunUntil(() => parameters != null);

            Assert.Equal(new[] { "lost", "back" }, seen);
            Assert.Equal(60, parameters["Target_Frame_Rate"]);
            Assert.False(deviceParams.GetModel<DeviceParamsModel>().doBench);
        }
    }
}
