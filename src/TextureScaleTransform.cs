/*
 * Serializable pair of a flip and a rotation setting, both set by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class TextureScaleTransform
{
	public TextureScaleFlip	 flip;
	public TextureScaleRotate rotate;

	public TextureScaleTransform(TextureScaleFlip f, TextureScaleRotate r)
	{
		flip = f;
		rotate = r;
	}
}
