using Valmetec.Event;

namespace CyneTor.Event
{
	/// <summary>
	/// Event that carries one float volume; the id tells whether it applies to sound effects or to
	/// music.
	/// </summary>
	public class UpdateAudioVolumeEvent : ValmetecEvent
	{
		public static readonly int UPDATE_SFX = EventIdProvider.GetNextId("UpdateAudioVolumeEvent.UPDATE_SFX");
		public static readonly int UPDATE_MUSIC = EventIdProvider.GetNextId("UpdateAudioVolumeEvent.UPDATE_MUSIC");

		public float volume;

		public UpdateAudioVolumeEvent(int eventId, float volume) : base(eventId)
		{
			this.volume = volume;
		}
	}
}
