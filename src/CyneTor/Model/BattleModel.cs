/*
 * Holds the state of one battle: the battle and soldier loadout tables, the chosen config, the
 * current battle state, the wave counter and the signals that announce each stage of setup and
 * play. Setting currentConfig or isPaused, or calling ChangeBattleState, stores the value and then
 * raises the matching signal at once. Waves advance through EndWave, which also disposes the
 * running timer. End resets the counter and raises preGameOver unless the player gave up. The wave
 * helpers map the current wave's loadout ids to SoldierLoadoutConfig entries.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Valmetec.Model;
using Signal;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Model
{
	public class BattleModel : AbstractStateModel
	{
		public static readonly string GAMEPLAY_SCENE_NAME = "GameplayStory";

		public bool giveUp;

		public bool battleWon = true;

		public Dictionary<int, BattleConfig> idToConfig = new Dictionary<int, BattleConfig>();

		public Dictionary<int, SoldierLoadoutConfig> soldierLoadoutIdToConfig = new Dictionary<int, SoldierLoadoutConfig>();

		public float battleDuration;

		public int waveCount;

		public int selectedMissionId = -2147483648;

		private BattleConfig _currentConfig;

		private AbstractBattleState _currentBattleState;

		private int _waveIndex;

		private bool _isPaused;

		private Dictionary<string, SoldierSaveData> _agentNameToSoldierSaveData = new Dictionary<string, SoldierSaveData>();

		private Dictionary<uint, GameObject> _agentIdToSoldierCanvasGameObject = new Dictionary<uint, GameObject>();

		private Signal<bool> _preGameOver = new Signal<bool>();

		private Signal<BattleStateEnum> _battleStateChanged = new Signal<BattleStateEnum>();

		private Signal<int> _currentConfigChanged = new Signal<int>();

		private Signal<bool> _paused = new Signal<bool>();

		public Signal.Signal coverCreated = new Signal.Signal();

		public Signal.Signal coversReady = new Signal.Signal();

		public Signal.Signal supervisorsInstantiated = new Signal.Signal();

		public Signal.Signal soldiersReady = new Signal.Signal();

		public Signal.Signal waveEnded = new Signal.Signal();

		public Signal.Signal waveScreenShown = new Signal.Signal();

		public Signal.Signal waveScreenEnded = new Signal.Signal();

		public Signal<bool> waveScreenHidden = new Signal<bool>();

		public Signal.Signal soldiersCleaned = new Signal.Signal();

		public Signal.Signal missionPrepared = new Signal.Signal();

		public Signal.Signal missionSynchronised = new Signal.Signal();

		public bool coverReadyForDeployment;

		public List<CharacterRecap> alliesCharacterRecaps;

		public List<CharacterRecap> enemiesCharacterRecaps;

		public CharacterRecap mvpCharacterRecap;

		public int missionObjective;

		public Dictionary<int, SmartObject> coverIndexToSmartObject = new Dictionary<int, SmartObject>();

		public Dictionary<uint, int> agentIdToSpawnIndex = new Dictionary<uint, int>();

		public List<SoldierProgression> pickedSoldierProgressions = new List<SoldierProgression>();

		public List<Stat> pickedSoldierStats = new List<Stat>();

		public Timer timer;

		public BattleConfig currentConfig
		{
			get
			{
				return this._currentConfig;
			}
			set
			{
				this._currentConfig = value;
				// value.id is read after the field is stored, so assigning null throws with the
				// field already cleared.
				this._currentConfigChanged.Execute(value.id);
			}
		}

		public BattleStateEnum battleState
		{
			get
			{
				// Reports 0 while no battle state has been set; otherwise it returns the state's
				// id cast to the enum.
				return (BattleStateEnum)((this._currentBattleState != null) ? this._currentBattleState.id : 0);
			}
		}

		public int waveIndex
		{
			get
			{
				return this._waveIndex;
			}
		}

		public bool isPaused
		{
			get
			{
				return this._isPaused;
			}
			set
			{
				this._isPaused = value;
				this._paused.Execute(value);
			}
		}

		public bool hasNoWaveLeft
		{
			get
			{
				// Uses exact equality. Example: with waveCount 3, three EndWave calls move
				// waveIndex from 0 to 3, and this becomes true.
				return this._waveIndex == this.waveCount;
			}
		}

		public Dictionary<string, SoldierSaveData> agentNameToSoldierSaveData
		{
			get
			{
				return this._agentNameToSoldierSaveData;
			}
		}

		public Dictionary<uint, GameObject> agentIdToSoldierCanvasGameObject
		{
			get
			{
				return this._agentIdToSoldierCanvasGameObject;
			}
		}

		public Signal<bool> preGameOver
		{
			get
			{
				return this._preGameOver;
			}
		}

		public Signal<BattleStateEnum> battleStateChanged
		{
			get
			{
				return this._battleStateChanged;
			}
		}

		public Signal<int> currentConfigChanged
		{
			get
			{
				return this._currentConfigChanged;
			}
		}

		public Signal<bool> paused
		{
			get
			{
				return this._paused;
			}
		}

		public void ChangeBattleState(AbstractBattleState value)
		{
			this._currentBattleState = value;
			this._battleStateChanged.Execute(this._currentBattleState.id);
		}

		/// <summary>
		/// timer must be assigned before this runs, because Dispose is called on it without a
		/// check. The index is increased before waveEnded fires, so listeners see the new wave.
		/// </summary>
		public void EndWave()
		{
			this._waveIndex++;
			this.timer.Dispose();
			this.waveEnded.Execute();
		}

		/// <summary>
		/// Sets waveIndex back to 0 whatever the outcome. When giveUp is set, preGameOver is not
		/// raised.
		/// </summary>
		public void End(bool success)
		{
			this._waveIndex = 0;
			if (!this.giveUp)
			{
				this._preGameOver.Execute(success);
			}
		}

		/// <summary>
		/// currentConfig.waves[waveIndex] is a list of loadout ids, and each id is resolved through
		/// soldierLoadoutIdToConfig. waveIndex must therefore be a valid wave index and every id
		/// must be a key there, or the indexers throw. The result keeps the order of the wave's
		/// ids.
		/// </summary>
		public List<SoldierProgression> GetCurrentWaveSoldierProgressions()
		{
			List<SoldierProgression> list = new List<SoldierProgression>();
			for (int i = 0; i < this.currentConfig.waves[this.waveIndex].Count; i++)
			{
				SoldierLoadoutConfig value = this.soldierLoadoutIdToConfig[this.currentConfig.waves[this.waveIndex][i]];
				list.Add(value.soldierProgression);
			}
			return list;
		}

		/// <summary>
		/// Does the same lookup as GetCurrentWaveSoldierProgressions but returns the whole loadout
		/// configs instead of only their progressions.
		/// </summary>
		public List<SoldierLoadoutConfig> GetCurrentWaveSoldierLoadout()
		{
			List<SoldierLoadoutConfig> list = new List<SoldierLoadoutConfig>();
			for (int i = 0; i < this.currentConfig.waves[this.waveIndex].Count; i++)
			{
				SoldierLoadoutConfig item = this.soldierLoadoutIdToConfig[this.currentConfig.waves[this.waveIndex][i]];
				list.Add(item);
			}
			return list;
		}
	}
}
