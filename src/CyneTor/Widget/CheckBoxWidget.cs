/*
 * Checkbox with a local checked flag and a tick image. Clicks flip the flag and emit the new
 * value, while SetCheckBox sets it silently.
 */
using Signal;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Widget
{
    public class CheckBoxWidget : MonoBehaviour
    {
        [SerializeField] private GameObject _checkImage;
        [SerializeField] private SF_BasicButton _button;
        private bool _isChecked;

        private Signal<bool> _onButtonClicked = new Signal<bool>();
        public Signal<bool> onButtonClicked { get { return _onButtonClicked; } }

        public bool isChecked { get { return _isChecked; } }

        private void Awake()
        {
            _button.onClick.AddListener(OnCheckBoxClicked);
        }

        /// <summary>
        /// Sets the flag and image without firing onButtonClicked.
        /// </summary>
        public void SetCheckBox(bool isChecked)
        {
            _isChecked = isChecked;
            Check(isChecked);
        }

        private void Check(bool isChecked)
        {
            _checkImage.SetActive(isChecked);
        }

        private void SwitchSelection()
        {
            _isChecked = !_isChecked;
            Check(_isChecked);
        }

        /// <summary>
        /// The click argument is ignored. The flag flips first, so listeners receive the new value.
        /// </summary>
        private void OnCheckBoxClicked(int a)
        {
            SwitchSelection();
            _onButtonClicked.Execute(_isChecked);
        }
    }
}
