/*
 * Holds the arena and cover configuration tables and the arena that is currently entered.
 * EnterArena looks the arena up by id, writes its lighting and fog into Unity's global
 * RenderSettings, then raises currentArenaEntered with the config, so listeners run after the
 * scene lighting has already changed. Reset and Destroy both dispose that signal.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.Rendering;

namespace CyneTor.Model
{
	public class ArenaModel : AbstractStateModel
	{
		public static readonly float ARENA_WIDTH = 32f;

		public static readonly float ARENA_HEIGHT = 16f;

		public static readonly float PLAYGROUND_WIDTH = 18f;

		public Dictionary<int, CoverConfig> coverConfigs;

		public Dictionary<int, ArenaConfig> arenaConfigs;

		public Dictionary<string, CoverTemplateConfig> templateNameToCoverTemplateConfig;

		public List<Vector3> spawnPositions;

		private ArenaConfig _currentArena;

		private Signal<ArenaConfig> _currentArenaEntered;

		public ArenaConfig currentArena
		{
			get
			{
				return this._currentArena;
			}
		}

		public Signal<ArenaConfig> currentArenaEntered
		{
			get
			{
				return this._currentArenaEntered;
			}
		}

		public ArenaModel()
		{
			this.coverConfigs = new Dictionary<int, CoverConfig>();
			this.arenaConfigs = new Dictionary<int, ArenaConfig>();
			this.templateNameToCoverTemplateConfig = new Dictionary<string, CoverTemplateConfig>();
			this.spawnPositions = new List<Vector3>();
			this._currentArenaEntered = new Signal<ArenaConfig>();
		}

		/// <summary>
		/// Throws KeyNotFoundException when index is not a key of arenaConfigs, and does so before
		/// the current arena changes. When the arena has no settings, RenderSettings keep whatever
		/// the previous arena set, and the signal still fires.
		/// </summary>
		public void EnterArena(int index)
		{
			ArenaConfig arenaConfigById = this.GetArenaConfigById(index);
			this._currentArena = arenaConfigById;
			if (this._currentArena.settings != null)
			{
				RenderSettings.ambientMode = AmbientMode.Flat;
				RenderSettings.ambientLight = this._currentArena.settings.ambientColor;
				RenderSettings.subtractiveShadowColor = this._currentArena.settings.realtimeShadowColor;
				RenderSettings.fog = true;
				RenderSettings.fogMode = FogMode.Linear;
				RenderSettings.fogStartDistance = this._currentArena.settings.fogStartDistance;
				RenderSettings.fogEndDistance = this._currentArena.settings.fogEndDistance;
				RenderSettings.fogColor = this._currentArena.settings.fogColor;
			}
			this._currentArenaEntered.Execute(this._currentArena);
		}

		/// <summary>
		/// This is a plain indexer lookup, so a missing id throws instead of returning null.
		/// </summary>
		public ArenaConfig GetArenaConfigById(int index)
		{
			return this.arenaConfigs[index];
		}

		public CoverConfig GetCoverConfigById(int index)
		{
			return this.coverConfigs[index];
		}

		public override void Reset()
		{
			base.Reset();
			this._currentArenaEntered.Dispose();
		}

		/// <summary>
		/// Disposes the signal and clears only arenaConfigs, then marks the model destroyed
		/// directly rather than through the base Destroy.
		/// </summary>
		public override void Destroy()
		{
			this._currentArenaEntered.Dispose();
			this.arenaConfigs.Clear();
			base.state = ModelState.destroyed;
		}
	}
}
