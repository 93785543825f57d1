/*
 * Holds the tutorial configs by id and the RectTransforms currently used as focus hit zones. It
 * also holds three signals that broadcast tutorial changes: a focused element update, new tutorial
 * info and the end of a tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using Signal;
using CyneTor.Type;
using CyneTor.View;

namespace CyneTor.Model
{
    public class TutorialModel : Valmetec.Model.AbstractStateModel
    {
        public TutorialModel() : base()
        {

        }

        public Dictionary<uint, TutorialConfig> tutorialIdToTutorialConfig = new Dictionary<uint, TutorialConfig>();
        public List<RectTransform> focusHitZones = new List<RectTransform>();

		/// <summary>
		/// Each signal is created once with the model and exposed through a getter only, so
		/// listeners attach to the same instance for the model's lifetime.
		/// </summary>
		private Signal<TutorialElementView> _focusHitZoneUpdated = new Signal<TutorialElementView>();
        public Signal<TutorialElementView> focusHitZoneUpdated { 
			get { 
				return _focusHitZoneUpdated; 
			} 
		}

		private Signal<TutorialInfoConfig> _tutorialInfoUpdated = new Signal<TutorialInfoConfig>();
        public Signal<TutorialInfoConfig> tutorialInfoUpdated {
			get {
				return _tutorialInfoUpdated;
			} 
		}

        private Signal<TutorialConfig> _tutorialEnded = new Signal<TutorialConfig>();
        public Signal<TutorialConfig> tutorialEnded
        {
            get
            {
                return _tutorialEnded;
            }
        }
    }
}
