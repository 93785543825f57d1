/*
 * Shows a status effect on the targeted agent and ends it when the agent's status module reports
 * that a BLIND status has ended.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.UnityComponent;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class CharmedFxBehaviour : AbstractStatusFxBehaviour
    {

        public CharmedFxBehaviour()
        { }

        public override void Reset()
        {
            base.Reset();

            // The listener is bound on every Reset, and Stop removes it.
            _statusModule.statusEnded.Bind(OnStatusEnded);
        }

        public override void Stop()
        {
            base.Stop();
            if (_statusModule != null)
            {
                // Checked first so that Stop can run when the listener was never bound or was
                // already removed.
                if (_statusModule.statusEnded.HasCallback(OnStatusEnded))
                {
                    _statusModule.statusEnded.Unbind(OnStatusEnded);
                }
            }
        }

        #region Listeners

        void OnStatusEnded(CyneTor.AiModule.StatusModule a, StatusEnum statusType)
        {
            if (statusType == StatusEnum.BLIND)
            {
                Stop();
            }
        }
        #endregion
    }
}
