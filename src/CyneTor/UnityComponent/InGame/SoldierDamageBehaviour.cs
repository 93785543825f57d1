/*
 * Shows floating text over a soldier in one of two modes. A damage number at size 50 starts at y =
 * 0 and follows _moveCurve over time. A text message at size 30 sits at y = -50 and is cleared
 * after half a second. Each entry point stops both coroutines before starting its own, so a new
 * value replaces the one on screen. The text's RectTransform is looked up once and cached.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.UnityComponent.InGame
{
    public class SoldierDamageBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text _soldierText;
        [Space]
        [SerializeField]
        private AnimationCurve _moveCurve = new AnimationCurve();

        private RectTransform _rectTransform;
        private float _elapsedTime;

        public void SetSoldierDamage(int value)
        {
            if(_soldierText != null)
            {
                // String-based StopCoroutine only stops coroutines started by name, which matches
                // the StartCoroutine("Move") and StartCoroutine("Hide") calls here.
                StopCoroutine("Move");
                StopCoroutine("Hide");

                _soldierText.text = value.ToString();
                _soldierText.fontSize = 50;

                if (_rectTransform == null)
                {
                    _rectTransform = _soldierText.GetComponent<RectTransform>();
                }

                Vector2 position = _rectTransform.anchoredPosition;
                position.y = 0f;
                _rectTransform.anchoredPosition = position;

                StartCoroutine("Move");
            }
        }

        public void SetSoldierText(string content)
        {
            if(_soldierText != null)
            {
                StopCoroutine("Move");
                StopCoroutine("Hide");

                _soldierText.text = content;
                _soldierText.fontSize = 30;

                if (_rectTransform == null)
                {
                    _rectTransform = _soldierText.GetComponent<RectTransform>();
                }

                Vector2 position = _rectTransform.anchoredPosition;
                position.y = -50f;
                _rectTransform.anchoredPosition = position;

                StartCoroutine("Hide");
            }
        }

        private IEnumerator Move()
        {
            _elapsedTime = 0f;

            if(_moveCurve.length > 0)
            {
                // The loop runs until the time of the curve's last key, setting y from the curve
                // each frame. An empty curve skips the loop and clears the text at once.
                while (_elapsedTime < _moveCurve.keys[_moveCurve.length - 1].time)
                {
                    Vector2 position = _rectTransform.anchoredPosition;
                    position.y = _moveCurve.Evaluate(_elapsedTime);
                    _rectTransform.anchoredPosition = position;

                    _elapsedTime += Time.deltaTime;

                    // WaitForEndOfFrame resumes the loop once per rendered frame, and
                    // Time.deltaTime advances the curve time.
                    yield return new WaitForEndOfFrame();
                }
            }

            // Clearing the text hides the number once the curve has finished.
            _soldierText.text = string.Empty;
        }

        private IEnumerator Hide()
        {
            yield return new WaitForSeconds(0.5f);
            _soldierText.text = string.Empty;
        }
    }
}
