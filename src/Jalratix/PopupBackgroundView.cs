/*
 * Background shown behind popups. In Start it registers itself with PopupManager under
 * backgroundId so popups can find it by id. Show and Hide only toggle the root object, and Skip
 * does nothing, leaving subclasses to add animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Signal;

namespace Jalratix
{
	public class PopupBackgroundView : MonoBehaviour
	{
		#region Items

		[HideInInspector]
		[SerializeField]
		private int _backgroundId = 0;
		[SerializeField]
		protected GameObject _root = null;

		#endregion

		#region Public properties

		public int backgroundId { get { return _backgroundId; } set { _backgroundId = value; } }

		#endregion

		#region MonoBehaviour methods

		virtual public void Start()
		{
			PopupManager.instance.RegisterBackgroundView(this);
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

		virtual public void Skip()
		{

		}

		#endregion
	}
}
