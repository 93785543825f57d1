/*
 * In Awake, compares the screen aspect ratio with 16:9 to choose how the canvas scales. Narrower
 * screens match width, for example 4:3 ≈ 1.33 < 1.78. Wider screens, and exactly 16:9, match
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ScreenScaler : MonoBehaviour
{
	[SerializeField]
	private CanvasScaler _canvasScaler = null;

	void Awake()
	{
		float ratio = (float)Screen.width / (float)Screen.height;
		float refRatio = 16F / 9F;

		if(ratio < refRatio)
		{
			SwitchScreenScaling(true);
		}
		else
		{
			SwitchScreenScaling(false);
		}
	}

	void SwitchScreenScaling(bool scaleOnWidth)
	{
		// In CanvasScaler, 0 matches width and 1 matches height.
		_canvasScaler.matchWidthOrHeight = scaleOnWidth ? 0 : 1;
	}
}
