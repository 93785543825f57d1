/*
 * Gathers shader property IDs, keyword and property name strings, and static bookkeeping for
 * material state that several callers share. Each ID property looks up its name through
 * Shader.PropertyToID on first read and caches the result. Keyword use is reference-counted per
 * renderer, so a keyword is switched off only after every EnableKeyWord for that pair has been
 * matched by a DisableKeyWord. Each agent and renderer pair keeps a priority-ordered shader stack:
 * InitAgentShader must run first, then Push, Pop and Peek work on that stack. Area-of-effect
 * renderers are kept in descending priority and given consecutive render queues. All of this state
 * is static, so Reset or Destroy on any instance clears it for every caller.
 */
using System.Collections.Generic;
using UnityEngine;
using Valmetec.Model;
using CyneTor.Enum;

namespace CyneTor.Model
{
	public class ShaderModel : IModel
	{
		#region Shader Properties

		public static readonly string FX_LAYER_NAME    = "TransparentFX";

		#region AbilityShader
		/// <summary>
		/// The value -1 means not fetched yet. The first read calls PropertyToID, and later reads
		/// return the cached int. Every ID property below follows the same pattern.
		/// </summary>
		private static int _alphaValueParam = -1;
		public static  int  alphaValueParam
		{
			get
			{
				if (_alphaValueParam < 0) _alphaValueParam = Shader.PropertyToID("_AlphaValue");
				return _alphaValueParam;
			}
		}

		private static int _color0FadingValueParam = -1;
		public static  int  color0FadingValueParam
		{
			get
			{
				if (_color0FadingValueParam < 0) _color0FadingValueParam = Shader.PropertyToID("_Color0FadingValue");
				return _color0FadingValueParam;
			}
		}

		private static int _color1FadingValueParam = -1;
		public static  int  color1FadingValueParam
		{
			get
			{
				if (_color1FadingValueParam < 0) _color1FadingValueParam = Shader.PropertyToID("_Color1FadingValue");
				return _color1FadingValueParam;
			}
		}

		private static int _impactDotShaderParam = -1;
		public static  int  impactDotShaderParam
		{
			get
			{
				if (_impactDotShaderParam < 0) _impactDotShaderParam = Shader.PropertyToID("_ImpactDot");
				return _impactDotShaderParam;
			}
		}

		private static int _impactShaderParam = -1;
		public static  int  impactShaderParam
		{
			get
			{
				if (_impactShaderParam < 0) _impactShaderParam = Shader.PropertyToID("_Impact");
				return _impactShaderParam;
			}
		}

		public static readonly string COLOR_WARPING_FX_KEYWORD = "TCSF_HEALING_FX";
		public static readonly string OUTLINE_FX_KEYWORD       = "TCSF_OUTLINE_FX";
		public static readonly string STEALTH_TRANSITION_FX_KEYWORD       = "TCSF_STEALTH_TRANSITION_FX";

		private static int _color = -1;
		public static  int  color
		{
			get
			{
				if (_color < 0) _color = Shader.PropertyToID("_Color");
				return _color;
			}
		}

		private static int _mainTex = -1;
		public static  int  mainTex
		{
			get
			{
				if (_mainTex < 0) _mainTex = Shader.PropertyToID("_MainTex");
				return _mainTex;
			}
		}
		private static int _mainTexParam = -1;
		public static  int  mainTexParam
		{
			get
			{
				if (_mainTexParam < 0) _mainTexParam = Shader.PropertyToID("_MainTex_ST");
				return _mainTexParam;
			}
		}


		private static int _noiseTex = -1;
		public static  int  noiseTex
		{
			get
			{
				if (_noiseTex < 0) _noiseTex = Shader.PropertyToID("_NoiseTex");
				return _noiseTex;
			}
		}

		private static int _colorWarpingWidth = -1;
		public static  int  colorWarpingWidth
		{
			get
			{
				if (_colorWarpingWidth < 0) _colorWarpingWidth = Shader.PropertyToID("_ColorWarpingWidth");
				return _colorWarpingWidth;
			}
		}

		private static int _colorWarpingHeight = -1;
		public static  int  colorWarpingHeight
		{
			get
			{
				if (_colorWarpingHeight < 0) _colorWarpingHeight = Shader.PropertyToID("_ColorWarpingHeight");
				return _colorWarpingHeight;
			}
		}

		private static int _colorWarpingColor = -1;
		public static  int  colorWarpingColor
		{
			get
			{
				if (_colorWarpingColor < 0) _colorWarpingColor = Shader.PropertyToID("_ColorWarpingColor");
				return _colorWarpingColor;
			}
		}

		private static int _outlineWidth = -1;
		public static  int  outlineWidth
		{
			get
			{
				if (_outlineWidth < 0) _outlineWidth = Shader.PropertyToID("_OutlineWidth");
				return _outlineWidth;
			}
		}

		private static int _outlineHeight = -1;
		public static  int  outlineHeight
		{
			get
			{
				if (_outlineHeight < 0) _outlineHeight = Shader.PropertyToID("_OutlineHeight");
				return _outlineHeight;
			}
		}

		private static int _outlineColor = -1;
		public static  int  outlineColor
		{
			get
			{
				if (_outlineColor < 0) _outlineColor = Shader.PropertyToID("_OutlineColor");
				return _outlineColor;
			}
		}

		private static int _stealthColor = -1;
		public static  int  stealthColor
		{
			get
			{
				if (_stealthColor < 0) _stealthColor = Shader.PropertyToID("_StealthColor");
				return _stealthColor;
			}
		}

		private static int _stealthParams = -1;
		public static  int  stealthParams
		{
			get
			{
				if (_stealthParams < 0) _stealthParams = Shader.PropertyToID("_StealthParams");
				return _stealthParams;
			}
		}

		private static int _abilityColor = -1;
		public static  int  abilityColor
		{
			get
			{
				if (_abilityColor < 0) _abilityColor = Shader.PropertyToID("_AbilityColor");
				return _abilityColor;
			}
		}

		private static int _abilityTex = -1;
		public static  int  abilityTex
		{
			get
			{
				if (_abilityTex < 0) _abilityTex = Shader.PropertyToID("_AbilityTex");
				return _abilityTex;
			}
		}

		#endregion

		#region ShipImage
		private static int _spriteWidth = -1;
		public static  int  spriteWidth
		{
			get
			{
				if (_spriteWidth < 0) _spriteWidth = Shader.PropertyToID("_Width");
				return _spriteWidth;
			}
		}

		private static int _spriteHeight = -1;
		public static  int  spriteHeight
		{
			get
			{
				if (_spriteHeight < 0) _spriteHeight = Shader.PropertyToID("_Height");
				return _spriteHeight;
			}
		}

		private static int _spriteCenter = -1;
		public static  int  spriteCenter
		{
			get
			{
				if (_spriteCenter < 0) _spriteCenter = Shader.PropertyToID("_Center");
				return _spriteCenter;
			}
		}

		private static int _threshold = -1;
		public static  int  threshold
		{
			get
			{
				if (_threshold < 0) _threshold = Shader.PropertyToID("_Threshold");
				return _threshold;
			}
		}
		#endregion

		#region HealthBar
		private static int _healthBar_chunkCount = -1;
		public static  int  healthBar_chunkCount
		{
			get
			{
				if (_healthBar_chunkCount < 0) _healthBar_chunkCount = Shader.PropertyToID("_ChunkCount");
				return _healthBar_chunkCount;
			}
		}

		private static int _healthBar_chunkValue = -1;
		public static  int  healthBar_chunkValue
		{
			get
			{
				if (_healthBar_chunkValue < 0) _healthBar_chunkValue = Shader.PropertyToID("_ChunkValue");
				return _healthBar_chunkValue;
			}
		}

		private static int _healthBar_chunkwidth = -1;
		public static  int  healthBar_chunkwidth
		{
			get
			{
				if (_healthBar_chunkwidth < 0) _healthBar_chunkwidth = Shader.PropertyToID("_ChunkWidth");
				return _healthBar_chunkwidth;
			}
		}

		/// <summary>
		/// Looks up the same "_Color" name as color, so both properties resolve to the same ID.
		/// </summary>
		private static int _healthBar_color = -1;
		public static  int  healthBar_color
		{
			get
			{
				if (_healthBar_color < 0) _healthBar_color = Shader.PropertyToID("_Color");
				return _healthBar_color;
			}
		}

		private static int _healthBar_damage = -1;
		public static  int  healthBar_damage
		{
			get
			{
				if (_healthBar_damage < 0) _healthBar_damage = Shader.PropertyToID("_Damage");
				return _healthBar_damage;
			}
		}

		private static int _healthBar_damageColor = -1;
		public static  int  healthBar_damageColor
		{
			get
			{
				if (_healthBar_damageColor < 0) _healthBar_damageColor = Shader.PropertyToID("_DamageColor");
				return _healthBar_damageColor;
			}
		}

		private static int _healthBar_heal = -1;
		public static  int  healthBar_heal
		{
			get
			{
				if (_healthBar_heal < 0) _healthBar_heal = Shader.PropertyToID("_Heal");
				return _healthBar_heal;
			}
		}

		private static int _healthBar_healColor = -1;
		public static  int  healthBar_healColor
		{
			get
			{
				if (_healthBar_healColor < 0) _healthBar_healColor = Shader.PropertyToID("_HealColor");
				return _healthBar_healColor;
			}
		}

		private static int _healthBar_hp = -1;
		public static  int  healthBar_hp
		{
			get
			{
				if (_healthBar_hp < 0) _healthBar_hp = Shader.PropertyToID("_HP");
				return _healthBar_hp;
			}
		}

		private static int _healthBar_shield = -1;
		public static  int  healthBar_shield
		{
			get
			{
				if (_healthBar_shield < 0) _healthBar_shield = Shader.PropertyToID("_Shield");
				return _healthBar_shield;
			}
		}

		private static int _healthBar_shieldColor = -1;
		public static  int  healthBar_shieldColor
		{
			get
			{
				if (_healthBar_shieldColor < 0) _healthBar_shieldColor = Shader.PropertyToID("_ShieldColor");
				return _healthBar_shieldColor;
			}
		}

		private static int _healthBar_size = -1;
		public static  int  healthBar_size
		{
			get
			{
				if (_healthBar_size < 0) _healthBar_size = Shader.PropertyToID("_Size");
				return _healthBar_size;
			}
		}

		private static int _haloFactor = -1;
		public static  int  haloFactor
		{
			get
			{
				if (_haloFactor < 0) _haloFactor = Shader.PropertyToID("_HaloFactor");
				return _haloFactor;
			}
		}

		private static int _difficulty = -1;
		public static  int  difficulty
		{
			get
			{
				if (_difficulty < 0) _difficulty = Shader.PropertyToID("_Difficulty");
				return _difficulty;
			}
		}

		/// <summary>
		/// These are plain name strings rather than cached IDs, so callers pass them to name-based
		/// material calls.
		/// </summary>
		public static readonly string BLUR_SIZE = "_BlurSize";
		public static readonly string HALO_SIZE = "_HaloSize";
		#endregion


		#region Gradient Keywords
		private static int _gradientColor0 = -1;
		public static  int  gradientColor0
		{
			get
			{
				if (_gradientColor0 < 0) _gradientColor0 = Shader.PropertyToID("_Color0");
				return _gradientColor0;
			}
		}

		private static int _gradientColor1 = -1;
		public static  int  gradientColor1
		{
			get
			{
				if (_gradientColor1 < 0) _gradientColor1 = Shader.PropertyToID("_Color1");
				return _gradientColor1;
			}
		}

		private static int _gradientParams = -1;
		public static  int  gradientParams
		{
			get
			{
				if (_gradientParams < 0) _gradientParams = Shader.PropertyToID("_Params");
				return _gradientParams;
			}
		}
		#endregion

		#endregion

		#region Keywords

		public static readonly string DESATURATE_KEYWORD                = "DESATURATE";
		public static readonly string ADDITIVE                          = "ADDITIVE";
		public static readonly string ALPHATEST                         = "ALPHATEST";
		public static readonly string ALPHA_BLEND                       = "ALPHA_BLEND";
		public static readonly string TEXCOORD2                         = "USE_TEXCOORD2";
		public static readonly string RIM_LIGHT                         = "USE_RIM_LIGHT";
		public static readonly string USE_RIM_RAMP                      = "USE_RIM_RAMP";
		public static readonly string VERTEX_COLOR_AS_COLOR             = "VERTEX_COLOR_AS_COLOR";
		public static readonly string VERTEX_COLOR_AS_ALPHA_FROM_GRAYSCALE = "VERTEX_COLOR_AS_ALPHA_FROM_GRAYSCALE";
		public static readonly string METAL_MAP = "_MetalMap";
		public static readonly string OCCLUSION_MAP   = "_OcclusionMap";
		public static readonly string EMISSION_MAP    = "_EmissionMap";
		public static readonly string EMISSION_COLOR  = "_EmissionColor";
		public static readonly string BLEND_MODE      = "_BlendMode";
		public static readonly string CULLING_MODE    = "_Cull";
		public static readonly string VERTEX_COLOR_MODE = "_VertexColorMode";
		public static readonly string ENABLE_TEXCOORD2  = "_TexCoord2";
		public static readonly string MAIN_UV_CHANNEL_MODE = "_MainTexUVChannelMode";
		public static readonly string MAIN_OFFSET_U        = "_MainTexOffsetU";
		public static readonly string MAIN_OFFSET_V        = "_MainTexOffsetV";
		public static readonly string MAIN_OFFSET_W        = "_MainTexOffsetW";

		public static readonly string EMISSION = "EMISSION";
		public static readonly string EMISSION_MODE = "_EmissionMode";

		public static readonly string DISSOLVE_HARD                      = "DISSOLVE_HARD";
		public static readonly string DISSOLVE_SOFT                      = "DISSOLVE_SOFT";
		public static readonly string DISSOLVE_TEXTURE_ALBEDO_CHANNEL_A  = "DISSOLVE_TEXTURE_ALBEDO_CHANNEL_A";
		public static readonly string DISSOLVE_MODE                      = "_DissolveMode";
		public static readonly string DISSOLVE_MAP_CHANNEL_MODE          = "_DissolveTextureChannelMode";
		public static readonly string DISSOLVE_MAP                       = "_DissolveMap";
		public static readonly string DISSOLVE_COLOR                     = "_DissolveColor";
		public static readonly string DISSOLVE_OFFSET                    = "_DissolveOffset";
		public static readonly string DISSOLVE_SCALE                     = "_DissolveScale";

		public static readonly string DISTORSION_MAP               = "_DistorsionMap";
		public static readonly string DISTORSION_FACTOR            = "_DistorsionFactor";
		public static readonly string DISTORSION_UV_CHANNEL_MODE   = "_DistorsionMapUVChannelMode";
		public static readonly string DISTORSION_OFFSET_U          = "_DistorsionMapOffsetU";
		public static readonly string DISTORSION_OFFSET_V          = "_DistorsionMapOffsetV";
		public static readonly string DISTORSION_OFFSET_W          = "_DistorsionMapOffsetW";

		public static readonly string RIM_MODE = "_RimMode";
		public static readonly string RIM_RAMP = "_RimRamp";
		public static readonly string RIM_COLOR = "_RimColor";
		public static readonly string RIM_POWER = "_RimPower";
		public static readonly string RIM_OFFSET = "_RimOffset";

		public static readonly string VIGNETTE_POWER = "_VignettePower";
		public static readonly string CUSTOM_TIME    = "_CustomTime";

		public static readonly string ENABLE_BLEND_MAPPING = "ENABLE_BLEND_MAPPING";
		public static readonly string BLEND_MAPPING_MODE   = "_BlendMappingMode";
		public static readonly string BLEND_MAP            = "_BlendTex";
		#endregion

		/// <summary>
		/// The reference count for each renderer and keyword pair. The key matches only when both
		/// the renderer and the keyword string are equal.
		/// </summary>
		private static Dictionary<KeyValuePair<Renderer, string>, int>
			_keywords = new Dictionary<KeyValuePair<Renderer, string>, int>();

		/// <summary>
		/// Agent id, then renderer, then a shader list kept in ascending priority. The last entry
		/// is the one Peek returns.
		/// </summary>
		private static Dictionary<uint,
				Dictionary<Renderer, List<KeyValuePair<Shader, int>>>>
			_agentIdToShaders = new Dictionary<uint, Dictionary<Renderer, List<KeyValuePair<Shader, int>>>>();

		/// <summary>
		/// Kept in descending priority. The list index decides each renderer's render queue.
		/// </summary>
		private static List<KeyValuePair<Renderer, int>> _areaOfEffectRenderers = new List<KeyValuePair<Renderer, int>>();

		/// <summary>
		/// The first call for a pair stores 1 and later calls increment it. EnableKeyword runs
		/// every time, which has no further effect once the keyword is already on.
		/// </summary>
		public static void EnableKeyWord(Renderer renderer, string keyword)
		{
			var rendererKeyword = new KeyValuePair<Renderer, string>(renderer, keyword);
			if (!_keywords.ContainsKey(rendererKeyword)) _keywords.Add(rendererKeyword, 1);
			else _keywords[rendererKeyword]++;
			// renderer.material gives the renderer its own material instance, so the keyword
			// affects only this renderer.
			renderer.material.EnableKeyword(keyword);
		}

		/// <summary>
		/// The pair must have been enabled first, otherwise the dictionary indexer throws
		/// KeyNotFoundException. For example, after two enables the count is 2: the first disable
		/// leaves 1 and the keyword stays on, and the second removes the entry and turns the
		/// keyword off.
		/// </summary>
		public static void DisableKeyWord(Renderer renderer, string keyword)
		{
			var rendererKeyword = new KeyValuePair<Renderer, string>(renderer, keyword);
			if (_keywords[rendererKeyword] > 1) _keywords[rendererKeyword] = Mathf.Max(0, _keywords[rendererKeyword] - 1);
			else
			{
				_keywords.Remove(rendererKeyword);
				renderer.material.DisableKeyword(keyword);
			}
		}

		/// <summary>
		/// Registers a base shader with priority 0 for the pair. If the agent already has an entry
		/// for this renderer, the call changes nothing, so the first base shader stays.
		/// </summary>
		public static void InitAgentShader(uint agentId, Renderer renderer, Shader shader)
		{
			if (!_agentIdToShaders.ContainsKey(agentId))
			{
				Dictionary<Renderer, List<KeyValuePair<Shader, int>>> keyShader = new Dictionary<Renderer, List<KeyValuePair<Shader, int>>>();
				keyShader.Add(renderer, new List<KeyValuePair<Shader, int>> { new KeyValuePair<Shader, int>(shader, 0) });
				_agentIdToShaders.Add(agentId, keyShader);
			}
			else
			{
				Dictionary<Renderer, List<KeyValuePair<Shader, int>>> keyShader = _agentIdToShaders[agentId];
				if (!keyShader.ContainsKey(renderer))
				{
					keyShader.Add(renderer, new List<KeyValuePair<Shader, int>> { new KeyValuePair<Shader, int>(shader, 0) });
					_agentIdToShaders[agentId] = keyShader;
				}
			}
		}
		/// <summary>
		/// Does nothing unless InitAgentShader has registered this agent and renderer. The new
		/// entry goes before the first entry whose priority is strictly greater, so the list stays
		/// ascending and equal priorities go after the existing ones.
		/// </summary>
		public static void PushAgentShader(uint agentId, Renderer renderer, Shader shader, int priority = 0)
		{
			if (_agentIdToShaders.ContainsKey(agentId))
			{
				Dictionary<Renderer, List<KeyValuePair<Shader, int>>> keyShader = _agentIdToShaders[agentId];
				if (keyShader.ContainsKey(renderer))
				{
					bool hasInsert = false;
					int listCount = keyShader[renderer].Count;
					// Example: the list is [S0:0] and S1 is pushed with priority 2, so nothing is
					// greater and it becomes [S0:0, S1:2]. Then S2 is pushed with priority 1:
					// index 1 holds 2 > 1, so S2 is inserted there, giving [S0, S2, S1].
					for (int i = 0; i < listCount; i++)
					{
						if (keyShader[renderer][i].Value > priority)
						{
							keyShader[renderer].Insert(i, new KeyValuePair<Shader, int>(shader, priority));
							hasInsert = true;
							break;
						}
					}
					// No entry had a higher priority, so the new shader becomes the tail, which is
					// the top of the stack.
					if (!hasInsert) keyShader[renderer].Add(new KeyValuePair<Shader, int>(shader, priority));
					_agentIdToShaders[agentId] = keyShader;
				}
			}
		}

		/// <summary>
		/// Removes only the first entry whose shader matches. That entry may sit anywhere in the
		/// list, not only at the top.
		/// </summary>
		public static void PopAgentShader(uint agentId, Renderer renderer, Shader shader)
		{
			if (_agentIdToShaders.ContainsKey(agentId))
			{
				Dictionary<Renderer, List<KeyValuePair<Shader, int>>> keyShader = _agentIdToShaders[agentId];
				if (keyShader.ContainsKey(renderer))
				{
					List<KeyValuePair<Shader, int>> shaders = keyShader[renderer];
					int shaderCount = shaders.Count;
					//If more than one shader in list, we don't want to pop out the only  one
					if (shaderCount > 1)
					{
						for (int i = 0; i < shaderCount; i++)
						{
							if (shaders[i].Key == shader)
							{
								shaders.RemoveAt(i);
								keyShader[renderer] = shaders;
								break;
							}
						}
					}
				}

				_agentIdToShaders[agentId] = keyShader;
			}
		}

		/// <summary>
		/// Returns null when the agent or renderer was never initialised. Otherwise the list holds
		/// at least one entry, because Init adds one and Pop never removes the last.
		/// </summary>
		public static Shader PeekAgentShader(uint agentId, Renderer renderer)
		{
			if (_agentIdToShaders.ContainsKey(agentId))
			{
				Dictionary<Renderer, List<KeyValuePair<Shader, int>>> keyShader = _agentIdToShaders[agentId];
				if (keyShader.ContainsKey(renderer))
				{
					List<KeyValuePair<Shader, int>> shaderList = keyShader[renderer];
					// The tail holds the highest priority, and among equal priorities the one
					// pushed latest. In the [S0, S2, S1] example this returns S1 even though S2
					// was pushed after it.
					int lastIndex = shaderList.Count - 1;
					return shaderList[lastIndex].Key; //Get back last shader pushed
				}
			}

			return null;
		}

		/// <summary>
		/// Inserts the renderer into the descending-priority list and then renumbers the render
		/// queue of every entry.
		/// </summary>
		public static void PushAreaOfEffectRenderer(Renderer renderer, int priority = 0)
		{
			int rendererCount = _areaOfEffectRenderers.Count;
			if (rendererCount == 0) _areaOfEffectRenderers.Add(new KeyValuePair<Renderer, int>(renderer, priority));
			else
			{
				// The tail has the lowest priority, so an equal priority can go straight to the
				// end and stay after the earlier entries of that priority.
				if (_areaOfEffectRenderers[rendererCount - 1].Value == priority)
					_areaOfEffectRenderers.Add(new KeyValuePair<Renderer, int>(renderer, priority));
				else
				{
					bool hasInsert = false;
					// The renderer is placed before the first entry with a strictly lower
					// priority. Example: pushing C with priority 3 into [A:5, B:2] checks 3 > 5,
					// which fails, then 3 > 2, which holds, so the list becomes [A, C, B].
					for (int i = 0; i < rendererCount; i++)
						if (priority > _areaOfEffectRenderers[i].Value)
						{
							_areaOfEffectRenderers.Insert(i, new KeyValuePair<Renderer, int>(renderer, priority));
							hasInsert = true;
							break;
						}

					if (!hasInsert) _areaOfEffectRenderers.Add(new KeyValuePair<Renderer, int>(renderer, priority));
				}
			}

			// Index 0 gets queue 3001, index 1 gets 3002, and so on, just above Unity's
			// transparent queue of 3000. In the example, A gets 3001, C gets 3002 and B gets 3003,
			// so a higher priority gets a lower queue and is drawn earlier.
			rendererCount = _areaOfEffectRenderers.Count;
			for (int i = 0; i < rendererCount; i++) 
				_areaOfEffectRenderers[i].Key.material.renderQueue = 3000 + i + 1;
		}

		/// <summary>
		/// Removes only the first occurrence of the renderer. An unknown renderer leaves the list
		/// unchanged.
		/// </summary>
		public static void PopAreaOfEffectRenderer(Renderer renderer)
		{
			int indexToRemove = -1;
			int rendererCount = _areaOfEffectRenderers.Count;
			for (int i = 0; i < rendererCount; i++)
				if (_areaOfEffectRenderers[i].Key == renderer)
				{
					indexToRemove = i;
					break;
				}

			if (indexToRemove != -1) _areaOfEffectRenderers.RemoveAt(indexToRemove);
		}

		/// <summary>
		/// Empties the nested lists and dictionaries before clearing the outer map. Because the
		/// fields are static, this clears shared state for every instance.
		/// </summary>
		public void Reset()
		{
			_keywords.Clear();
			foreach (var agentIdPair in _agentIdToShaders)
			{
				foreach (var shaderPair in agentIdPair.Value)
					shaderPair.Value.Clear();
				agentIdPair.Value.Clear();
			}
			_agentIdToShaders.Clear();
			
			_areaOfEffectRenderers.Clear();
		}

		public void Destroy()
		{
			Reset();
		}
	}
}
