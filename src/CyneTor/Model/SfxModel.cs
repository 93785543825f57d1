/*
 * Holds the music and effects volumes and raises a separate signal whenever either is assigned
 * through its property. InitPref fills both values quietly and marks the model available.
 */
using Valmetec.Model;
using Signal;

namespace CyneTor.Model
{
	public class SfxModel : AbstractStateModel
	{
		private float _musicVolume;
		private float _sfxVolume;

		private Signal.Signal _musicVolumeChanged = new Signal.Signal();
		private Signal.Signal _sfxVolumeChanged = new Signal.Signal();
		
		public float musicVolume
		{
			get => _musicVolume;
			set
			{
				_musicVolume = value;
				_musicVolumeChanged.Execute();
			}
		}

		public float sfxVolume
		{
			get => _sfxVolume;
			set
			{
				_sfxVolume = value;
				_sfxVolumeChanged.Execute();
			}
		}

		/// <summary>
		/// Writes the backing fields directly, so neither volume signal fires during
		/// initialisation.
		/// </summary>
		public void InitPref(float musicVolume, float sfxVolume)
		{
			_sfxVolume = sfxVolume;
			_musicVolume = musicVolume;
			state = ModelState.Available;
		}

		public Signal.Signal musicVolumeChanged => _musicVolumeChanged;
		public Signal.Signal sfxVolumeChanged   => _sfxVolumeChanged;
	}
}
