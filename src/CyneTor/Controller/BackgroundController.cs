/*
 * Adds or removes a background texture for an application state in the background model, chosen by
 * the id of the triggering BackgroundEvent.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Controller {
    public class BackgroundController : AbstractController {

        private BackgroundModel _backgroundModel;

        public BackgroundController() { }

        public override void CreationComplete() {
            _backgroundModel = GetModel<BackgroundModel>();
        }

        public override void Reset() {}

        public override void Execute() {
            // Any id other than ADD is treated as a removal, which needs only the event's state.
            if (evt.id == BackgroundEvent.ADD) {
                var bEvt = GetEvent<BackgroundEvent>();
                _backgroundModel.AddBackground(bEvt.state, bEvt.texture);              
            } else {
                _backgroundModel.RemoveBackground(GetEvent<BackgroundEvent>().state);
            }
        }
    }
}
