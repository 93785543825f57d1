/*
 * Handles a RegisterTutorialEvent by asking the UIModel to forget the view stored under the
 * event's key; the event's view field is not read here.
 */
using ZalroZa;
using UnityEngine;
using CyneTor.Event;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Parser;
using CyneTor.Model;
using Fentanor;

namespace CyneTor.Controller
{
    public class ForgetTutorialViewController : AbstractController
    {
        UIModel _uiModel;

        public ForgetTutorialViewController() { }

        public override void CreationComplete()
        {
            _uiModel = GetModel<UIModel>();
        }

        public override void Execute()
        {
            RegisterTutorialEvent registerEvent = GetEvent<RegisterTutorialEvent>();
            _uiModel.ForgetView(registerEvent.key);
        }

        public override void Reset() { }
    }
}
