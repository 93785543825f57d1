using UnityEngine;

/// <summary>
/// Drives the animator's Speed parameter from a horizontal single-touch drag.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimatedPanBehaviour : MonoBehaviour
{
    private static readonly string SPEED = "Speed";

    [SerializeField] private float _speed = 100.0f;

    [SerializeField] private bool _invertAxis = true;

    [Range(0.0f, 1.0f)]
    [SerializeField] private float _startingPosition;

    private Animator _animator;
    private int _oldPosX;

    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>(); //  reference that will play our pan
        // Speed starts at 0, so the clip holds at _startingPosition until a drag.
        _animator.SetFloat(SPEED, 0.0f);

        // _startingPosition is a normalized time on layer 0, from 0 to 1.
        _animator.Play(0, 0, _startingPosition);
    }

    // Update is called once per frame
    void Update()
    {
        // set up our touch held variable to increment and decrement
        // amount which determins how fast we play our animation
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _oldPosX = (int)Input.GetTouch(0).position.x;

                AnimatorStateInfo animationState = _animator.GetCurrentAnimatorStateInfo(0); // set up animator state info so that we resume
                if (!animationState.loop) // at correct position in animation if we have one being set
                    _animator.Play(0, 0, Mathf.Clamp(animationState.normalizedTime, 0.0f, 1.0f));
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Positions are truncated to whole pixels. A 54 px drag to the left on a 1080 px
                // wide screen gives 0.05; with _speed 100 that is 5000, or -5000 when inverted.
                float newmouseX = ((float)(_oldPosX - (int)Input.GetTouch(0).position.x)) / Screen.width; // use divide by the width of the screen to normalize

                _animator.SetFloat(SPEED, (_invertAxis ? -newmouseX : newmouseX) * _speed * (1000.0f)); // 1000 because we take the normalized value
                _oldPosX = (int)Input.GetTouch(0).position.x;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                _animator.SetFloat(SPEED, 0.0f); // touch released, so the pan stops
            }
        }
        else
        {
            _animator.SetFloat(SPEED, 0.0f); // no single touch, so the pan stops
        }
    }
}
