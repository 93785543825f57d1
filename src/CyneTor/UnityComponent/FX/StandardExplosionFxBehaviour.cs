/*
 * Plays eight particle systems together as one explosion. Initialize sets lifetime to the longest
 * possible span of any system, its maximum start delay plus its maximum start lifetime. Reset and
 * Resume play each system, and Pause pauses each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.UnityComponent.FX {

public class StandardExplosionFxBehaviour : AbstractExplosionFxBehaviour {
	#region Variables

	[SerializeField] private ParticleSystem _shockWaveSystem;
	[SerializeField] private ParticleSystem _smallFlameSystem;
	[SerializeField] private ParticleSystem _sphereSystem;
	[SerializeField] private ParticleSystem _blastSystem;
	[SerializeField] private ParticleSystem _smokeSystem;
	[SerializeField] private ParticleSystem _fragmentSystem;
	[SerializeField] private ParticleSystem _craterSystem;
	[SerializeField] private ParticleSystem _bigFlameSystem;

	[HideInInspector] public Vector3 offset = Vector3.zero;

	#endregion


	#region My callbacks
	#endregion


	#region Engine callbacks

	/// <summary>
	/// constantMax gives the upper bound of each MinMaxCurve, so each entry is the latest time that
	/// system's first particles can still be alive. For example, spans of 0.5, 3 and 1.2 give a
	/// lifetime of 3.
	/// </summary>
	public override void Initialize() {
		List<float> maxDelays = new List<float>();

		maxDelays.Add(_shockWaveSystem.main.startDelay.constantMax + _shockWaveSystem.main.startLifetime.constantMax);
		maxDelays.Add(_smallFlameSystem.main.startDelay.constantMax + _smallFlameSystem.main.startLifetime.constantMax);
		maxDelays.Add(_sphereSystem.main.startDelay.constantMax + _sphereSystem.main.startLifetime.constantMax);
		maxDelays.Add(_blastSystem.main.startDelay.constantMax + _blastSystem.main.startLifetime.constantMax);
		maxDelays.Add(_smokeSystem.main.startDelay.constantMax + _smokeSystem.main.startLifetime.constantMax);
		maxDelays.Add(_fragmentSystem.main.startDelay.constantMax + _fragmentSystem.main.startLifetime.constantMax);
		maxDelays.Add(_craterSystem.main.startDelay.constantMax + _craterSystem.main.startLifetime.constantMax);
		maxDelays.Add(_bigFlameSystem.main.startDelay.constantMax + _bigFlameSystem.main.startLifetime.constantMax);

		// An ascending sort puts the largest span last.
		maxDelays.Sort();

		// Take the longest
		lifetime = maxDelays[maxDelays.Count - 1];
	}

	public override void Reset() {
		base.Reset();

		// Play(false) starts only the referenced system, not its children.
		_shockWaveSystem.Play(false);
		_smallFlameSystem.Play(false);
		_sphereSystem.Play(false);
		_blastSystem.Play(false);
		_smokeSystem.Play(false);
		_fragmentSystem.Play(false);
		_craterSystem.Play(false);
		_bigFlameSystem.Play(false);
	}

	public override void Pause() {
		_shockWaveSystem.Pause();
		_smallFlameSystem.Pause();
		_sphereSystem.Pause();
		_blastSystem.Pause();
		_smokeSystem.Pause();
		_fragmentSystem.Pause();
		_craterSystem.Pause();
		_bigFlameSystem.Pause();
	}

	/// <summary>
	/// Play resumes a paused system from where it stopped, matching Pause above.
	/// </summary>
	public override void Resume() {
		_shockWaveSystem.Play(false);
		_smallFlameSystem.Play(false);
		_sphereSystem.Play(false);
		_blastSystem.Play(false);
		_smokeSystem.Play(false);
		_fragmentSystem.Play(false);
		_craterSystem.Play(false);
		_bigFlameSystem.Play(false);
	}

	#endregion
	#region Public & protected methods
	#endregion
	#region Private methods
	#endregion
}

}
