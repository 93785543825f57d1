/*
 * Overlay covering a whole popup sequence. In Start it registers itself with PopupManager under
 * overlayId, and the manager calls Show and Hide, which toggle the root, when the running
 * sequence's overlay changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Signal;

namespace Jalratix
{
	public class PopupOverlayView : MonoBehaviour
	{
		#region Items

		[HideInInspector]
		[SerializeField]
		private int _overlayId = 0;
		[SerializeField]
		protected GameObject _root = null;

		#endregion

		#region Public properties

		public int overlayId { get { return _overlayId; } set { _overlayId = value; } }

		#endregion

		#region MonoBehaviour methods

		virtual public void Start()
		{
			PopupManager.instance.RegisterPopupOverlayView(this);
		}

		#endregion

		#region Public methods

		virtual public void Show()
		{
			_root.SetActive(true);
		}

		virtual public void Hide()
		{
			_root.SetActive(false);
		}

		#endregion
	}
}
