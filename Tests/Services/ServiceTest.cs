/*
 * Base of the service tests. It reaches the running context's models, services and dispatcher
 * through current, and StartGame starts the game as a returning player, waits for startup to
 * finish and keeps the PlayerModel.
 */
using CyneTor.Context;
using CyneTor.Model;
using Tests.Network;
using UnityEngine;
using Valmetec.Model;

namespace Tests.Services
{
    /// <summary>Base of the service tests: the game started for a returning player, to the HUB.</summary>
    public abstract class ServiceTest : ServerTest
    {
        protected PlayerModel player;

        protected static T Model<T>() where T : IModel
        {
            return current.models.GetModel<T>();
        }

        protected static T Service<T>() where T : Valmetec.Service.AbstractService
        {
            // Gives the first running service of type T, or null when no service of that type is
            // running.
            return (T)current.services.Find(service => service is T);
        }

        protected static void Dispatch(Valmetec.Event.IEvent evt)
        {
            current.dispatcher.Dispatch(evt);
        }

        protected void StartGame()
        {
            // Set before the proxy starts, so startup sees that a first session has already
            // happened.
            PlayerPrefs.SetInt("TCSF_First_Session", 1);
            StartProxy<GameContextProxy>();
            RunUntil(() => Model<StartingApplicationModel>().state == ModelState.READY);
            // A few more frames after READY let the views and services finish binding before the
            // tests use them.
            EngineLoop.RunFrames(10);
            player = Model<PlayerModel>();
        }
    }
}
