/*
 * Draws one brick of a land as stacked sprite layers: the brick, an obstacle decoration, an
 * obstacle hit flash and a gas decoration. Each Set*Sprite method unloads the layer's previous
 * sprite through ResourceManager before loading a new one by a name built from an index. The index
 * properties record what is shown and return to 0 on unload. LandController picks which layers are
 * active and drives the fades, and OnRelease unloads all sprites.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using DorroNo;

using DG.Tweening;

public class LandBrick : XBehaviour
{
	public UI2DSprite brick;
	public UI2DSprite obstacle;
	public UI2DSprite obstacleHit;
	public UI2DSprite gas;

	/// <summary>
	/// True while the dynamite flash is fading, so a hero ground hit does not overwrite that
	/// stronger flash.
	/// </summary>
	private bool m_isPlayingDynamiteFx;

	public int BrickTextureIndex { get; private set; }
	public int ObstacleTextureIndex { get; private set; }

	static readonly string ObstacleImageNameFormat = "brick_error_deco_{0}";
	/// <summary>
	/// Pads the index to four digits, so index 7 gives brick_0007.
	/// </summary>
	static readonly string BrickImageNameFormat = "brick_{0:0000}";

	static readonly string GasImageDecoName = "brick_gas_deco";
	static readonly string GasImageName = "brick_gas";

	public void PlayDynamiteHitFx()
	{
		if (obstacleHit != null)
		{
			obstacleHit.alpha = 1f;
			obstacleHit.TweenCancel();
			// The flash starts fully opaque and fades over 0.75 s; TweenCancel stops any running
			// fade, and the flag clears only when this tween completes.
			obstacleHit.FadeOut( 0.75f, Ease.InQuint ).OnComplete(()=> { m_isPlayingDynamiteFx = false; });
			m_isPlayingDynamiteFx = true;
		}
	}

	public void PlayHeroGroundHitFx()
	{
		if (obstacleHit != null && !m_isPlayingDynamiteFx)
		{
			// Ground hits give a weaker, shorter flash: half alpha fading over 0.2 s.
			obstacleHit.alpha = 0.5f;
			obstacleHit.FadeOut( 0.2f, Ease.InQuad );
		}
	}

	public void SetAlpha(float alpha)
	{
		brick.alpha = alpha;
		obstacle.alpha = alpha;
	}

	public void SetActiveObstacle(bool active)
	{
		obstacle.SetActive(active);
	}

	public void SetActiveGasDeco(bool active)
	{
		gas.SetActive (active);
	}

	public bool IsActiveObstacle()
	{
		return obstacle.gameObject.activeSelf;
	}

	public bool IsActiveGasDeco()
	{
		return gas.gameObject.activeSelf;
	}

	public void UnloadSprites()
	{
		UnloadBrickSprite();
		UnloadObstacleSprite();
		UnloadGasDecoSprite();
	}

	public void UnloadObstacleSprite()
	{
		if (obstacle.sprite2D != null)
		{
			ResourceManager.UnloadAsset (obstacle.sprite2D);
			ObstacleTextureIndex = 0;
			obstacle.sprite2D = null;
		}
	}

	public void UnloadGasDecoSprite()
	{
		if (gas.sprite2D != null)
		{
			ResourceManager.UnloadAsset (gas.sprite2D);
			gas.sprite2D = null;
		}
	}

	public void UnloadBrickSprite()
	{
		if (brick.sprite2D != null)
		{
			ResourceManager.UnloadAsset (brick.sprite2D);
			BrickTextureIndex = 0;
			brick.sprite2D = null;
		}
	}

	protected override void OnInit ()
	{
		if (obstacleHit != null)
		{
			obstacleHit.alpha = 0f;
		}
	}

	private string GetBrickImageName(int imageIndex)
	{
		return string.Format(BrickImageNameFormat, imageIndex);
	}

	private string GetObstacleImageName(int imageIndex)
	{
		// The index is clamped to 1..6, so 9 loads brick_error_deco_6.
		return string.Format(ObstacleImageNameFormat, Mathf.Clamp (imageIndex, 1, 6));
	}

	public void SetObstacleSprite(int imageIndex)
	{
		UnloadObstacleSprite();

		if (imageIndex > 0)
		{
			var imageName = GetObstacleImageName(imageIndex);
			var sprite = ResourceManager.LoadSprite(imageName);
			ObstacleTextureIndex = imageIndex;
			obstacle.sprite2D = sprite;
		}
	}

	/// <summary>
	/// The gas image goes into the brick layer, not the gas layer. The given index is recorded as
	/// the brick index, though the sprite name does not depend on it.
	/// </summary>
	public void SetGasSprite(int imageIndex)
	{
		UnloadBrickSprite();

		var sprite = ResourceManager.LoadSprite(GasImageName);
		BrickTextureIndex = imageIndex;
		brick.sprite2D = sprite;
	}

	public void SetGasDecoSprite()
	{
		UnloadGasDecoSprite();

		var sprite = ResourceManager.LoadSprite(GasImageDecoName);
		gas.sprite2D = sprite;
	}

	public void SetBrickSprite(int imageIndex)
	{
		UnloadBrickSprite();

		// An index of 0 or less leaves the brick layer empty after unloading.
		if (imageIndex > 0)
		{
			BrickTextureIndex = imageIndex;
			var imageName = GetBrickImageName(imageIndex);
			var sprite = ResourceManager.LoadSprite(imageName);

			// Missing brick art falls back to brick_0001 and records index 1.
			if (sprite == null)
			{
				imageName = GetBrickImageName(1);
				sprite = ResourceManager.LoadSprite(imageName);
				BrickTextureIndex = 1;
			}

			brick.sprite2D = sprite;
		}
	}

	public void FadeIn(float duration, Ease easing = Ease.Linear)
	{
		brick.FadeIn(duration, easing);
		obstacle.FadeIn(duration, easing);
		gas.FadeIn(duration, easing);
	}

	public void FadeOut(float duration, float delay = 0f, Ease easing = Ease.Linear, UnityEngine.Events.UnityAction onComplete = null)
	{
        // Only the brick tween carries onComplete, so the callback fires once, tied to the brick
        // layer's fade.
        brick.FadeTo(new TweenArg<float>(1f, null, delay, duration, easing, 1, onComplete));
        obstacle.FadeTo(new TweenArg<float>(1f, null, delay, duration, easing));
        gas.FadeTo(new TweenArg<float>(1f, null, delay, duration, easing));
    }

	protected override void OnRelease()
	{
		UnloadSprites();
	}
}
