/*
 * Runs a support-call effect built from a screen alpha and scale, a spiral alpha and a move
 * animation, and forwards Reset, Pause and Resume to all four. Its lifetime is the latest end
 * time, meaning delay plus lifetime, among the two alpha animations and the move. The scale
 * animation is not counted.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
  public class CallingSMISupportFxBehaviour : AbstractInGameFxBehaviour
  {
     #region Serialize Fields

    [SerializeField] private AlphaOverTimeBehaviour _SMIScreenAlphaOverTimeBehaviour;
    [SerializeField] private ScaleOverTimeBehaviour _SMIScreenScaleOverTimeBehaviour;
    [SerializeField] private AlphaOverTimeBehaviour _SMISpiralAlphaOverTimeBehaviour;
    [SerializeField] private MoveOverTimeBehaviour _moveOverTimeBehaviour;

    #endregion

    public CallingSMISupportFxBehaviour()
    { }

    public override void Initialize()
    {
      // Example: end times of 1.5, 2 and 0.8 seconds give a lifetime of 2.
      lifetime = Mathf.Max(Mathf.Max(_SMIScreenAlphaOverTimeBehaviour.delay + _SMIScreenAlphaOverTimeBehaviour.lifetime, _SMISpiralAlphaOverTimeBehaviour.delay + _SMISpiralAlphaOverTimeBehaviour.lifetime), _moveOverTimeBehaviour.delay + _moveOverTimeBehaviour.lifetime);
    }

    public override void Reset()
    {
      base.Reset();

      _SMIScreenAlphaOverTimeBehaviour.Reset();
      _SMIScreenScaleOverTimeBehaviour.Reset();
      _SMISpiralAlphaOverTimeBehaviour.Reset();
      _moveOverTimeBehaviour.Reset();
    }

    public override void Pause()
    {
      _SMIScreenAlphaOverTimeBehaviour.Pause();
      _SMIScreenScaleOverTimeBehaviour.Pause();
      _SMISpiralAlphaOverTimeBehaviour.Pause();
      _moveOverTimeBehaviour.Pause();
    }

    public override void Resume()
    {
      _SMIScreenAlphaOverTimeBehaviour.Resume();
      _SMIScreenScaleOverTimeBehaviour.Resume();
      _SMISpiralAlphaOverTimeBehaviour.Resume();
      _moveOverTimeBehaviour.Resume();
    }
  }
}
