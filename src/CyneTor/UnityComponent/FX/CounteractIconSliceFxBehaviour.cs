/*
 * Shows a sliced ability icon and a blade whenever the targeted agent cancels an ability, then
 * hides them when a timer runs out. Reset attaches the effect to the targeted agent, subscribes to
 * the ability module's cancellation event, and puts both icon halves and the blade into a hidden,
 * neutral state. OnAbilityCancelled loads the icon, tints and textures both halves through
 * per-renderer property blocks, fires the Play triggers and starts a timer sized to the slowest
 * alpha fade. When that timer stops, Stop runs: it detaches, unbinds both callbacks, resets the
 * property blocks and fires the Stop triggers.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Model;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class CounteractIconSliceFxBehaviour : AbstractInGameFxBehaviour
    {
        [SerializeField] private AlphaOverTimeBehaviour _iconPartOneAlphaOverTimeBehaviour = null;
        [SerializeField] private AlphaOverTimeBehaviour _iconPartTwoAlphaOverTimeBehaviour = null;
        [SerializeField] private AlphaOverTimeBehaviour _bladeAlphaOverTimeBehaviour = null;
        [SerializeField] private Renderer _iconPartOneRenderer = null;
        [SerializeField] private Renderer _iconPartTwoRenderer = null;
        [SerializeField] private Renderer _bladeRenderer = null;
        [SerializeField] private Animator _iconsAnimator = null;
        [SerializeField] private Animator _bladeAnimator = null;

        private static readonly string PLAY_TRIGGER = "Play";
        private static readonly string STOP_TRIGGER = "Stop";

        /// <summary>
        /// Created on the first cancellation and then reused, so its length comes from the
        /// cancellation that created it.
        /// </summary>
        private Timer _timer = null;
        private AbilityModule _abilityModule = null;
        private Texture2D _abilityIcon = null;
        private IMovableFx _moving = new MovingFx(Vector3.zero);

        /// <summary>
        /// Property blocks are reused across resets; index 0 belongs to the first icon half and
        /// index 1 to the second.
        /// </summary>
        private System.Collections.Generic.List<MaterialPropertyBlock> _propertyBlocks =
            new System.Collections.Generic.List<MaterialPropertyBlock>(2);

        /// <summary>
        /// Path of the icon currently held in _abilityIcon, so the texture is loaded again only
        /// when a different ability is cancelled.
        /// </summary>
        private string _abilityIconPath = string.Empty;

        public override void Initialize()
        {
            // A lifetime of -1 is set here; the visible span is instead driven by the timer
            // started in OnAbilityCancelled.
            lifetime = -1f;
        }

        public override void Reset()
        {
            _moving.Attach(gameObject, targetedAgent);

            _abilityModule = targetedAgent.GetModule<AbilityModule>();
            // Each Reset binds this callback again; Stop removes it only after checking that it is
            // still bound.
            _abilityModule.abilityCancelled.Bind(OnAbilityCancelled);

            // The list is filled only while it is empty, so repeated resets keep the same block
            // instances.
            if (_propertyBlocks.Count == 0)
            {
                _propertyBlocks.Add(new MaterialPropertyBlock());
                _propertyBlocks.Add(new MaterialPropertyBlock());
                _propertyBlocks.Add(new MaterialPropertyBlock());
            }

            _iconPartOneAlphaOverTimeBehaviour.enabled = false;
            _iconPartTwoAlphaOverTimeBehaviour.enabled = false;
            _bladeAlphaOverTimeBehaviour.enabled = false;

            // Each half gets magenta and the white texture before it is hidden, so nothing from a
            // previous cancellation shows when it is enabled again.
            InitializeMaterialPropertyBlock(_iconPartOneRenderer, _propertyBlocks[0]);
            _iconPartOneRenderer.enabled = false;
            InitializeMaterialPropertyBlock(_iconPartTwoRenderer, _propertyBlocks[1]);
            _iconPartTwoRenderer.enabled = false;
            _bladeRenderer.enabled = false;

            _iconsAnimator.SetTrigger(STOP_TRIGGER);
            _bladeAnimator.SetTrigger(STOP_TRIGGER);
        }

        private void InitializeMaterialPropertyBlock(Renderer ownerRenderer, MaterialPropertyBlock propertyBlock)
        {
            ownerRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor(ShaderModel.abilityColor, Color.magenta);
            propertyBlock.SetTexture(ShaderModel.abilityTex, Texture2D.whiteTexture);
            ownerRenderer.SetPropertyBlock(propertyBlock);
        }

        private void OnAbilityCancelled(AbilityModule a, AbilityConfig config)
        {
            // An empty cached path always forces a load; otherwise Resources.Load runs only when
            // the cancelled ability's sprite path differs from the cached one.
            if (string.IsNullOrEmpty(_abilityIconPath) || _abilityIconPath != config.spritePath)
            {
                _abilityIconPath = config.spritePath;
                _abilityIcon = Resources.Load<Texture2D>(_abilityIconPath);
            }

            Color ShadePlayerColor = new Color(0.8980392f, 0.24313726f, 0.2509804f, 1f);

            _iconPartOneAlphaOverTimeBehaviour.enabled = true;
            _iconPartTwoAlphaOverTimeBehaviour.enabled = true;
            _bladeAlphaOverTimeBehaviour.enabled = true;

            // The current block is read back before it is written, so properties set elsewhere on
            // the renderer are kept and only colour and texture change.
            _iconPartOneRenderer.GetPropertyBlock(_propertyBlocks[0]);
            _propertyBlocks[0].SetColor(ShaderModel.abilityColor, ShadePlayerColor);
            _propertyBlocks[0].SetTexture(ShaderModel.abilityTex, _abilityIcon);
            _iconPartOneRenderer.SetPropertyBlock(_propertyBlocks[0]);
            _iconPartOneRenderer.enabled = true;

            _iconPartTwoRenderer.GetPropertyBlock(_propertyBlocks[1]);
            _propertyBlocks[1].SetColor(ShaderModel.abilityColor, ShadePlayerColor);
            _propertyBlocks[1].SetTexture(ShaderModel.abilityTex, _abilityIcon);
            _iconPartTwoRenderer.SetPropertyBlock(_propertyBlocks[1]);
            _iconPartTwoRenderer.enabled = true;

            _bladeRenderer.enabled = true;

            _iconsAnimator.SetTrigger(PLAY_TRIGGER);
            _bladeAnimator.SetTrigger(PLAY_TRIGGER);

            // The timer covers the latest-ending fade, for example delays 0, 0.1, 0.2 with
            // lifetimes 0.5, 0.5, 0.4 give max(0.5, 0.6, 0.6) = 0.6.
            var timerLifetime = Mathf.Max(
                Mathf.Max(
                    _iconPartOneAlphaOverTimeBehaviour.delay + _iconPartOneAlphaOverTimeBehaviour.lifetime,
                    _iconPartTwoAlphaOverTimeBehaviour.delay + _iconPartTwoAlphaOverTimeBehaviour.lifetime),
                _bladeAlphaOverTimeBehaviour.delay + _bladeAlphaOverTimeBehaviour.lifetime);

            if (_timer == null)
            {
                _timer = new Timer(timerLifetime, false, targetedAgent.environment);
            }

            // The handler is bound before Start and is unbound again in OnTimerStopped, so each
            // cancellation binds it once.
            _timer.stopped.Bind(OnTimerStopped);
            _timer.Start();
        }

        private void OnTimerStopped(Timer a)
        {
            // The handler is removed before Stop runs, so Stop's HasCallback check finds nothing
            // left to unbind.
            _timer.stopped.Unbind(OnTimerStopped);
            _timer.Dispose();
            _timer.Stop();

            Stop();
        }

        public override void Stop()
        {
            base.Stop();

            _moving.Detach(targetedAgent);

            if (_timer != null)
            {
                // Stop can be reached either from the timer or from outside, so both unbinds are
                // guarded to avoid removing a callback twice.
                if (_timer.stopped.HasCallback(OnTimerStopped))
                {
                    _timer.stopped.Unbind(OnTimerStopped);
                }

                _timer.Dispose();
                _timer.Stop();
            }

            if (_abilityModule != null && _abilityModule.abilityCancelled.HasCallback(OnAbilityCancelled))
            {
                _abilityModule.abilityCancelled.Unbind(OnAbilityCancelled);
            }

            // The renderers and animators are null-checked here because Stop may run while the
            // object is being torn down.
            if (_iconPartOneRenderer != null && _iconPartTwoRenderer != null && _bladeRenderer != null)
            {
                InitializeMaterialPropertyBlock(_iconPartOneRenderer, _propertyBlocks[0]);
                _iconPartOneRenderer.enabled = false;
                InitializeMaterialPropertyBlock(_iconPartTwoRenderer, _propertyBlocks[1]);
                _iconPartTwoRenderer.enabled = false;
                _bladeRenderer.enabled = false;
            }

            if (_iconsAnimator != null && _bladeAnimator != null)
            {
                _iconsAnimator.SetTrigger(STOP_TRIGGER);
                _bladeAnimator.SetTrigger(STOP_TRIGGER);
            }
        }

        public override void Pause()
        {
            // Pausing only freezes the two animators; the alpha behaviours and the timer are left
            // running.
            _iconsAnimator.enabled = false;
            _bladeAnimator.enabled = false;
        }

        public override void Resume()
        {
            _iconsAnimator.enabled = true;
            _bladeAnimator.enabled = true;
        }
    }
}
