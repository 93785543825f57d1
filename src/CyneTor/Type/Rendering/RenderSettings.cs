/*
 * Container for scene render values, grouped into ambient light, directional shadow color, fog and
 * vignette settings. The only constructor takes every value and assigns every field. The field
 * defaults (gray colors, fog off, black vignette, power 1) are therefore always overwritten when
 * an instance is built.
 */
using UnityEngine;

namespace CyneTor.Type.Rendering
{
	public class RenderSettings
	{
		//AMBIENT LIGHT
		#region AMBIENT_LIGHT
		public Color ambientColor = Color.gray;
		#endregion

		//DIRECTIONAL LIGHT
		#region DIRECTIONAL_LIGHT
		public Color realtimeShadowColor = Color.gray;
		#endregion

		//FOG
		#region FOG
		public bool fogEnabled = false;
		public Color fogColor = Color.gray;
		/// <summary>
		/// The fog distances are copied as given, with no check that the start distance lies before
		/// the end distance.
		/// </summary>
		public float fogStartDistance;
		public float fogEndDistance;
		#endregion

		//VIGNETTE
		#region VIGNETTE
		public Color vignetteColor = Color.black;
		public float vignettePower = 1.0f;
		#endregion

		public RenderSettings(Color ambientColor, Color realtimeShadowColor, bool fogEnabled, Color fogColor, float fogStartDistance, float fogEndDistance, Color vignetteColor, float vignettePower)
		{
			this.ambientColor = ambientColor;
			this.realtimeShadowColor = realtimeShadowColor;

			this.fogEnabled = fogEnabled;
			this.fogColor = fogColor;
			this.fogStartDistance = fogStartDistance;
			this.fogEndDistance = fogEndDistance;

			this.vignetteColor = vignetteColor;
			this.vignettePower = vignettePower;
		}
	}
}
