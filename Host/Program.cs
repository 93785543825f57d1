// The host: does Unity's part and no more. It starts the game server stand-in on a free loopback port,
// points the game's server setting at it, boots the engine stand-in, puts the chosen context proxy on a
// GameObject of the first scene (HubContext for the game, Sandbox for the sandbox) and runs the player loop
// for the frames asked, the logs going to the console; it ends with the application state and the models
// not ready. Usage: Host Game|Standalone [frames]
using System;
using System.Collections.Generic;
using System.Threading;
using CyneTor.Context;
using CyneTor.Helper;
using CyneTor.Model;
using RenleTia;
using UnityEngine;
using Valmetec.Model;
using Valmetec.Network;
using ValmetecHistory.Model;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string start = args.Length > 0 ? args[0] : "Game";
            int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
            if (start != "Game" && start != "Standalone")
            {
                Console.Error.WriteLine("usage: Host Game|Standalone [frames]");
                return 2;
            }

            using (GameServer.Server server = new GameServer.Server())
            {
                Environment.SetEnvironmentVariable(NetworkService.SERVER_URL_SETTING, server.url);
                EngineLoop.scenes[0] = start == "Game" ? "HubContext" : "Sandbox";
                EngineLoop.Boot();
                GameObject proxy = new GameObject(start + "Context");
                if (start == "Game") proxy.AddComponent<GameContextProxy>();
                else proxy.AddComponent<StandaloneContextProxy>();

                for (int i = 0; i < frames; i++)
                {
                    EngineLoop.Step();
                    Thread.Sleep(1);
                }

                AbstractContext context = ContextHandler.GetInstance().CurrentContext;
                ApplicationStateHistoryModel history = context.models.GetModel<ApplicationStateHistoryModel>();
                StartingApplicationModel starting = context.models.GetModel<StartingApplicationModel>();
                List<IModel> waiting = context.models.models.FindAll(model => model is AbstractStateModel && ((AbstractStateModel)model).state != ModelState.READY);
                Console.WriteLine("Frames run: " + frames + ", application state: " + history.currentStateId + " " + ApplicationStateHelper.GetName(history.currentStateId)
                    + (starting == null ? "" : ", start-up: " + starting.state)
                    + ", models not ready: " + string.Join(", ", waiting.ConvertAll(model => model.GetType().Name)));
                EngineLoop.Quit();
            }
            return 0;
        }
    }
}
