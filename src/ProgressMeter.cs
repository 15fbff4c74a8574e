/*
 * Drives a progress-bar shader through a MaterialPropertyBlock, so values can change per renderer
 * without editing the shared material. Awake caches the shader property IDs and the material's
 * unfilled and filled colors, then starts at zero progress. Each setter changes one entry and
 * reapplies the whole block, so values set earlier stay in place.
 */
using UnityEngine;

public class ProgressMeter : MonoBehaviour
{
	Material material;
	Renderer renderer;

	MaterialPropertyBlock properties;
	float mainProgress;
	float secondaryProgress;
	ParameterIds parameterIds;

	Color colorUnfilled;
	Color colorFilled;

	public bool showAsRedWhenLow = true;
	public bool showSecondaryProgress = true;

	struct ParameterIds
	{
		public int mainProgress;
		public int secondaryProgress;
		public int colorUnfilled;
		public int colorFilled;
		public int colorEmpty;
		public int colorFull;
		public int colorSecondaryProgress;
	};

	void Awake()
	{
		renderer = EvbeDex.Find.ComponentOnGameObject<Renderer>(this);

		Material material = renderer.sharedMaterial;

		properties = new MaterialPropertyBlock();
		parameterIds = new ParameterIds()
		{
			mainProgress = Shader.PropertyToID( "_MainProgress" ),
			secondaryProgress = Shader.PropertyToID( "_SecondaryProgress" ),
			colorUnfilled = Shader.PropertyToID( "_ColorUnfilled" ),
			colorFilled = Shader.PropertyToID( "_ColorFilled" ),
			colorEmpty = Shader.PropertyToID( "_ColorEmpty" ),
			colorFull = Shader.PropertyToID( "_ColorFull" ),
			colorSecondaryProgress = Shader.PropertyToID( "_ColorSecondaryProgress" ),
		};

		// These base colors are read once from the shared material and are the values that
		// SetOpacity scales.
		colorUnfilled = material.GetColor(parameterIds.colorUnfilled);
		colorFilled = material.GetColor(parameterIds.colorFilled);

		// With showAsRedWhenLow off, the block's empty color is set to the material's filled
		// color.
		if (!showAsRedWhenLow)
		{
			properties.SetColor(parameterIds.colorEmpty, colorFilled);
		}

		// This first SetProgress also pushes any empty-color override to the renderer.
		SetProgress( 0.0f );
	}

	public void SetProgress( float progress )
	{
		this.mainProgress = progress;
		properties.SetFloat( parameterIds.mainProgress, progress );
		renderer.SetPropertyBlock( properties );
	}

	public float GetProgress()
	{
		return this.mainProgress;
	}

	public void SetSecondaryProgress( float progress )
	{
		this.secondaryProgress = progress;
		properties.SetFloat( parameterIds.secondaryProgress, progress );
		renderer.SetPropertyBlock( properties );
	}

	public float GetSecondaryProgress()
	{
		return this.secondaryProgress;
	}

	public void SetVisible( bool visible )
	{
		renderer.enabled = visible;
	}

	public void SetOpacity( float opacity )
	{
		// Opacity scales every channel, alpha included, of the cached base colors, so repeated
		// calls don't compound; 0.5 halves both colors.
		properties.SetColor(parameterIds.colorUnfilled, colorUnfilled * opacity);
		properties.SetColor(parameterIds.colorFilled, colorFilled * opacity);
		renderer.SetPropertyBlock(properties);
	}
}
