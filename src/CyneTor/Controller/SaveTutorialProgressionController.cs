/*
 * Saves the completed tutorial ids to PlayerPrefs under "Tutorials" as a comma-separated list, the
 * format player initialization reads back.
 */
using Valmetec.Controller;
using RenleTia;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Controller
{
	public class SaveTutorialProgressionController : AbstractController
	{
		PlayerModel _playerModel;

		public SaveTutorialProgressionController() : base()
		{
		}

		public override void CreationComplete()
		{
			_playerModel = this.GetModel<PlayerModel>();
		}

		public override void Execute()
		{
			string tutorialKeys = string.Empty;
			foreach (uint tutorialKey in _playerModel.tutorialsCompleted.Keys)
			{
				tutorialKeys = tutorialKeys + tutorialKey + ",";
			}
			// Trims the trailing comma: ids 3 and 7 build "3,7," and are saved as "3,7"; no ids
			// save an empty string.
			if (tutorialKeys.Length > 0)
				tutorialKeys = tutorialKeys.Substring(0, tutorialKeys.Length - 1);
			PlayerPrefs.SetString("Tutorials", tutorialKeys);
		}

		public override void Reset()
		{
		}
	}
}
