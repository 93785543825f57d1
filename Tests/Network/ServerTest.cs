using System;
using System.Threading;
using DeviceParams;
using RenleTia;
using RenleTia.Context;
using UnityEngine;
using Valmetec.Network;
using Tests.Framework;

namespace Tests.Network
{
    /// <summary>The bindings of the game's network and dynamic quality extensions.</summary>
    public class QualityContext : AbstractContext
    {
        public override void Bind()
        {
            BindModel<DeviceParamsModel>();
            BindService<NetworkService>();
            BindService<DeviceParamsService>();
        }
    }

    public class QualityContextProxy : AbstractContextProxy
    {
        public override AbstractContext CreateContext()
        {
            return new QualityContext();
        }
    }

    /// <summary>Base of the tests that talk to the game server stand-in, one server per test.</summary>
    public abstract class ServerTest : ContextTest, IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server.
        /// </summary>
        protected readonly GameServer.Server server = new GameServer.Server();

        protected ServerTest()
        {
            // The URL is set before any context starts, so services that read it find this server.
            Environment.SetEnvironmentVariable(NetworkService.SERVER_URL_SETTING, server.url);
        }

        /// <summary>Starts the context and returns its service once the context is initialised.</summary>
        protected static T Start<T>() where T : Valmetec.Service.AbstractService
        {
            StartProxy<QualityContextProxy>();
            EngineLoop.RunFrames(3);
            return (T)current.services.Find(service => service is T);
        }

        /// <summary>Runs frames until the condition holds, giving the server time to answer.</summary>
        protected static void RunUntil(Func<bool> done)
        {
            // This allows up to 3000 frames with a 1 ms sleep each, so at least about three
            // seconds. The final assert turns a timeout into a failure instead of a hang.
            for (int i = 0; i < 3000 && !done(); i++)
            {
                EngineLoop.Step();
                Thread.Sleep(1);
            }
            Xunit.Assert.True(done());
        }

        void IDisposable.Dispose()
        {
            // The server is disposed first, then the base disposal runs.
            server.Dispose();
            Dispose();
        }
    }
}
