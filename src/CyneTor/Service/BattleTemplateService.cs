/*
 * Replaces placeholder cover objects in the arena with randomly chosen cover prefabs of the
 * matching size, and tracks the room reported by environment 0. Calls to ReplaceCoversByAssets
 * made before Start has fetched the ArenaModel are stored and then replayed at the end of Start.
 * Each replacement destroys the covers spawned by the previous call, then instantiates a new
 * prefab as a child of every placeholder. Each prefab is loaded once and cached by cover id.
 */
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;

using ZalroZa;
using RenleTia;
using Valmetec.Service;

using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.UnityComponent;

using UnityEngine;

namespace CyneTor.Service
{
	public class BattleTemplateService : AbstractService
	{
		private Model.ArenaModel _arenaModel;

		private Environment _environment;

		private EnvironmentRoom _currentRoom;
		public EnvironmentRoom currentRoom => _currentRoom;

		private LoadAssetService _loadAssetService;
		private Dictionary<int, GameObject> _coverToLoadedAsset = new Dictionary<int, GameObject>();
		private List<GameObject> _coverInstantiate = new List<GameObject>();
		private List<CoverMonoBehaviour> _coverToInstantiate = new List<CoverMonoBehaviour>();

		public override void Start()
		{
			_arenaModel = GetModel<Model.ArenaModel>();
			_loadAssetService = GetService<LoadAssetService>();
			_environment = EnvironmentManager.instance.GetEnvironment(0);

			updateMode = ServiceUpdateMode.NONE;

			if (_environment == null)
			{
				EnvironmentManager.instance.environmentAdded.Bind(EnvironmentAddedHandler);
			}
			else
			{
				BindToEnvironment(_environment);
			}

			if (_coverToInstantiate.Count > 0)
			{
				ReplaceCoversByAssets(_coverToInstantiate);
			}
		}

		/// <summary>
		/// Unbinds itself so only the first added environment is bound, and it always reads
		/// environment 0 whatever index was reported.
		/// </summary>
		private void EnvironmentAddedHandler(int a)
		{
			EnvironmentManager.instance.environmentAdded.Unbind(EnvironmentAddedHandler);

			_environment = EnvironmentManager.instance.GetEnvironment(0);
			BindToEnvironment(_environment);
		}

		private void BindToEnvironment(Environment environment)
		{
			environment.roomManager.roomAdded.Bind(RoomAddedHandler);
		}

		private void RoomAddedHandler(RoomManager roomManager)
		{
			// Takes the first room in the dictionary's enumeration order that differs from the
			// current one, so with several rooms the choice follows that order.
			foreach (EnvironmentRoom room in roomManager.rooms.Values)
			{
				if (_currentRoom != room)
				{
					_currentRoom = room;
					break;
				}
			}
		}

		public void ReplaceCoversByAssets(List<CoverMonoBehaviour> covers)
		{
			if (_arenaModel == null)
			{
				// Copies the argument before clearing, because Start passes _coverToInstantiate
				// itself; clearing first would empty the list being copied.
				List<CoverMonoBehaviour> pendingCovers = new List<CoverMonoBehaviour>(covers);
				_coverToInstantiate.Clear();
				_coverToInstantiate.AddRange(pendingCovers);
				return;
			}

			int coversLenght = covers.Count;
			int coversInstantiateCount = _coverInstantiate.Count;
			List<CoverConfig> coversAvailableInCurrentArena = new List<CoverConfig>();
			int coversAvailableInCurrentArenaCount = 0;
			CoverEnum currentCoverSize = CoverEnum.CASE_1x1;

			// destroy covers created at previous battle
			for (int i = 0; i < coversInstantiateCount; ++i)
			{
				Object.Destroy(_coverInstantiate[i]);
			}

			_coverInstantiate.Clear();

			for (int i = 0; i < coversLenght; ++i)
			{
				// update covers available depending on size for optimization purpose only
				if (coversAvailableInCurrentArenaCount == 0 || currentCoverSize != covers[i].size)
				{
					currentCoverSize = covers[i].size;
					coversAvailableInCurrentArenaCount = _arenaModel.currentArena.coverConfigs[currentCoverSize].Count;
					coversAvailableInCurrentArena.Clear();
					coversAvailableInCurrentArena.AddRange(_arenaModel.currentArena.coverConfigs[currentCoverSize]);
				}

				// pick a random cover in list
				int randomIndex = Random.Range(0, coversAvailableInCurrentArenaCount);

				// The yaw offset is a float between -5 and 5, plus 0 or 180 because the integer
				// Range excludes its upper bound 2. For example, it can be 3.2 or 183.2 degrees,
				// applied on top of the placeholder's rotation.
				float rotation = Random.Range(-5f, 5f) + 180 * Random.Range(0, 2);
				CoverConfig coverSource = coversAvailableInCurrentArena[randomIndex];
				GameObject placeholderCoverGO = covers[i].gameObject;
				GameObject coverAsset = LoadCoverAsset(coverSource);

				// destroy cover from list
				coversAvailableInCurrentArena.RemoveAt(randomIndex);
				coversAvailableInCurrentArenaCount--;

				// The new cover is placed at the placeholder's position, parented to it, and kept
				// in _coverInstantiate so the next call can destroy it.
				_coverInstantiate.Add(Object.Instantiate(coverAsset, placeholderCoverGO.transform.position, placeholderCoverGO.transform.rotation * Quaternion.Euler(0, rotation, 0), placeholderCoverGO.transform));

				if (covers[i].placeholder != null)
				{
					Object.Destroy(covers[i].placeholder);
				}
			}

			_coverToInstantiate.Clear();
		}

		/// <summary>
		/// Loads or returns already loaded asset (GameObject)
		/// </summary>
		/// <param name="cover"></param>
		/// <returns></returns>
		private GameObject LoadCoverAsset(CoverConfig cover)
		{
			GameObject coverGo = null;

			if (_coverToLoadedAsset.ContainsKey(cover.id))
			{
				coverGo = _coverToLoadedAsset[cover.id];
			}
			else
			{
				coverGo = _loadAssetService.LoadGameObjectAsset(AssetBundlesHelper.PREFABS_ASSETS, cover.path);
				_coverToLoadedAsset[cover.id] = coverGo;
			}

			return coverGo;
		}

		public override void Update()
		{
		}

		public override void Destroy()
		{
			if (EnvironmentManager.instance.environmentAdded.HasCallback(EnvironmentAddedHandler)) EnvironmentManager.instance.environmentAdded.Unbind(EnvironmentAddedHandler);
		}
	}
}
