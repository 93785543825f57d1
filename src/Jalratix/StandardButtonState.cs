using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using UnityEngine.Events;

namespace Jalratix
{
	/// <summary>
	/// Standard button state.
	/// </summary>
	public sealed class StandardButtonState : IButtonState
	{
		#region Public variables

		public string title = null;
		public Sprite sprite = null;
		public Color color = Color.white;
		public AudioSource audio = null;

		#endregion

		#region State ids of the popup buttons (the game's button state ids)

		/// <summary>
		/// Button state ids. VALIDATION is an alias of VALIDATED, so both are 3.
		/// </summary>
		public const int ACTIVE = 0;
		public const int DISABLED = 2;
		public const int VALIDATED = 3;
		public const int VALIDATION = VALIDATED;
		public const int LEAVE = 11;

		#endregion

		#region IButtonState implementation

		/// <summary>
		/// ID of the state.
		/// </summary>
		/// <value>The state identifier.</value>
		public int stateId { get; set; }

		/// <summary>
		/// Is the button interactable.
		/// </summary>
		/// <value><c>true</c> if is interactable; otherwise, <c>false</c>.</value>
		public bool isInteractable { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalratix.StandardButtonState"/> class.
		/// </summary>
		/// <param name="stateId">ID of the state.</param>
		/// <param name="isInteractable">Is the button interactable.</param>
		/// <param name="title">Title of the button.</param>
		/// <param name="sprite">Sprite of the button.</param>
		/// <param name="color">Color of the button.</param>
		public StandardButtonState(int stateId, bool isInteractable, string title, Sprite sprite, Color color, AudioSource audio)
		{
			this.stateId = stateId;
			this.isInteractable = isInteractable;
			this.title = title;
			this.sprite = sprite;
			this.color = color;
			this.audio = audio;
		}

		#endregion

		#region IButtonState methods

		/// <summary>
		/// Update the state of the component.
		/// </summary>
		/// <param name="texts">Children texts.</param>
		/// <param name="images">Children images.</param>
		/// <param name="audioSrc">Target audio.</param>
		public void Update(ref Text[] texts, ref Image[] images, ref AudioSource audioSrc)
		{
			// Assumes at least one text and one image. Empty arrays throw
			// IndexOutOfRangeException.
			texts[0].text = title;
			images[0].overrideSprite = sprite;
			images[0].color = color;

			// Because audioSrc is passed by ref, the caller's variable is replaced with this
			// state's audio, which may be null.
			audioSrc = audio;
		}

		#endregion
	}
}
