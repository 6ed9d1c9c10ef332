/*
 * Maps meshes onto a shared colour-grading texture and keeps every grading material pointed at the
 * current row and column of that texture. The texture is treated as an 8 × 8 grid of 128-pixel
 * cells, and each cell is split into 16 stripes of 8 pixels. SetSolid and the gradient methods
 * write UVs that pick a stripe and a horizontal position inside one cell, while Update pushes row
 * and column offsets to the shaders every frame. Start must run first, because GetMaterial and
 * ChangeFogColor read shaders and fog colours from the FxManager it stores. Materials and textures
 * are loaded from Resources or created on first use, then cached in static fields.
 */
using System;
using UnityEngine;

public static class FxMaterialManager
{
	public const float GradingTextureSize                   = 1024;	// 8 * 128 (128 is a row)
	public const float GradingTextureRowHeight              = 128;
	public const float GradingTextureColumnWidth            = 128;
	public const float GradingTextureStripeCount            = 16;	// 16 different colors
	public const float GradingTextureStripeHeight           =  8;
	public const float GradingTextureColumnCount            =  8;
	public const float GradingTextureRowCount               =  8;

	/// <summary>
	/// One texel in UV units (1/1024); every pixel count is turned into a UV by multiplying by
	/// this.
	/// </summary>
	public const float GradingTexturePixelSize              = 1.0f / GradingTextureSize;
	/// <summary>
	/// Half a stripe height (4 of 8 pixels), so stripe UVs land on the vertical centre of a stripe
	/// rather than on its edge.
	/// </summary>
	public const float GradingTextureStripMiddle            = 1.0f / GradingTextureSize * 4;

	private static FxManager fxManager;
	
	private static int   currentRow           = 0;
	/// <summary>
	/// The displayed column, which is fractional while a fade is running; targetColumn is the
	/// column the fade is heading for.
	/// </summary>
	private static float currentColumn        = 0;
	private static float targetColumn         = 0;
	
	static Material musicFxMaterial;
    static Material musicFxDebugMaterial;
    static Material musicFxNoFogMaterial;
	static Material pickupFxMaterial;
	
	static Material[] stripeMaterials      = new Material[(int)GradingTextureStripeCount];
	static Material[] stripeLinesMaterials = new Material[(int)GradingTextureStripeCount];
	
	static Texture2D gradingTexture = null;
	static Texture2D linesTexture = null;
	
	/// <summary>
	/// Start time and duration of the current column fade, read by Update.
	/// </summary>
	static float gradingFadeStart = 0;
	static float gradingFadeTime  = 1;

	public static float GradingCurrentColumn { get { return currentColumn; } }
	public static float GradingCurrentRow    { get { return currentRow;    } }

	public static Material MusicFxMaterial
	{
		get
		{
            return LoadMaterial(ref musicFxMaterial, "MusicEffectMaterial");
		}
	}

    public static Material MusicFxNoFogMaterial
    {
        get
        {
            return LoadMaterial(ref musicFxNoFogMaterial, "MusicEffectMaterialNoFog");
        }
    }

    public static Material MusicFxDebugMaterial
    {
        get
        {
            return LoadMaterial(ref musicFxDebugMaterial, "MusicEffectColorDebugMaterial");
        }
    }
	
	public static Material PickupEffectMaterial
	{
		get
		{
            return LoadMaterial(ref pickupFxMaterial, "FxPickupColor");
		}
	}
	
	public static Texture2D GradingTexture
	{
		get
		{
			return LoadTexture(ref gradingTexture, "FxGradingTexture");
		}
	}
	
	public static Texture2D LinesTexture
	{
		get
		{
			return LoadTexture(ref linesTexture, "FxLinesTexture");
		}
	}
	
	public static void SetSolid(Mesh m, float stripe)
	{
		SetSolid(m, stripe, false);
	}
	
	public static void SetSolid(Mesh m, float stripe, bool useUv1)
	{
		// The existing UV array is reused and resized to the vertex count, so a mesh without UVs
		// gets a zero-filled array and surplus entries are dropped.
		Vector2[] uvs = useUv1 ? m.uv1 : m.uv;
		Array.Resize(ref uvs, m.vertexCount);
		for (int i = 0; i < uvs.Length; ++i)
		{
			// Stripes are counted from the top of the texture: stripe 2 gives y = 1 - (16 +
			// 4)/1024 ≈ 0.9805, the middle of the third 8-pixel stripe.
			uvs[i].y = 1 - (stripe * GradingTextureStripeHeight * GradingTexturePixelSize + GradingTextureStripMiddle);
			// Every vertex samples one texel in from the left edge, so the whole mesh gets a
			// single flat colour.
			uvs[i].x = GradingTexturePixelSize;
		}
		if (useUv1) m.uv1 = uvs;
		else        m.uv  = uvs;
	}
	
	public static void SetYAxisGradient(Mesh m, float stripe)
	{
		SetYAxisGradient(m, stripe, false);
	}
	
	public static void SetYAxisGradient(Mesh m, float stripe, bool useUv1)
	{
		// uvs is indexed by vertex, so the uv array is made as long as the vertex array.
		Vector2[] uvs = useUv1 ? m.uv1 : m.uv;
		Vector3[] vertices = m.vertices;
		Array.Resize(ref uvs, vertices.Length);
		
		// The lowest and highest vertex y values bound the gradient.
		float max = float.MinValue;
		float min = float.MaxValue;
		
		for (int i = 0; i < vertices.Length; ++i)
		{
			float y = vertices[i].y;
			
			max = Mathf.Max(max, y);
			min = Mathf.Min(min, y);
		}
		
		// The floor at float.Epsilon stops a flat mesh from dividing by zero; with all y equal,
		// every vertex gets valueInv 1.
		float diff = Mathf.Max(max - min, float.Epsilon);
		
		for (int i = 0; i < vertices.Length; ++i)
		{
			float value     = vertices[i].y;
			// Runs from 0 at the lowest vertex to 1 at the highest; for example min 0, max 4 and y
			// 1 give 1 - 3/4 = 0.25.
			float valueInv  = (1 - Mathf.Clamp01((max - value) / diff));
			
			uvs[i].y = 1 - (stripe * GradingTextureStripeHeight * GradingTexturePixelSize + GradingTextureStripMiddle);
			// The gradient spans one 128-pixel column width: valueInv 0.25 becomes 32/1024 =
			// 0.03125.
			uvs[i].x = GradingTextureColumnWidth * valueInv * GradingTexturePixelSize;
		}
		
		if (useUv1) m.uv1 = uvs;
		else        m.uv  = uvs;
	}
	
	public static void SetXAxisGradient(Mesh m, float stripe)
	{
		SetXAxisGradient(m, stripe, false);
	}
	
	public static void SetXAxisGradient(Mesh m, float stripe, bool useUv1)
	{
		Vector2[] uvs = useUv1 ? m.uv1 : m.uv;
		Vector3[] vertices = m.vertices;
		Array.Resize(ref uvs, vertices.Length);
		
		float max = float.MinValue;
		float min = float.MaxValue;
		
		for (int i = 0; i < vertices.Length; ++i)
		{
			float x = vertices[i].x;
			
			max = Mathf.Max(max, x);
			min = Mathf.Min(min, x);
		}
		
		float diff = Mathf.Max(max - min, float.Epsilon);
		
		for (int i = 0; i < vertices.Length; ++i)
		{
			float value     = vertices[i].x;
			// Not inverted, so the vertex with the largest x gets 0 and the one with the smallest
			// x gets 1.
			float valueInv  = Mathf.Clamp01((max - value) / diff);
			
			uvs[i].y = 1 - (stripe * GradingTextureStripeHeight * GradingTexturePixelSize + GradingTextureStripMiddle);
			uvs[i].x = GradingTextureColumnWidth * valueInv * GradingTexturePixelSize;
		}
		
		if (useUv1) m.uv1 = uvs;
		else        m.uv  = uvs;
	}
	
	public static void SwitchGradingRow(int row)
	{
		currentRow = row;
	}
	
	public static void SwitchGradingColumn(float column)
	{
		// Setting the target as well as the current column means Update has nothing left to fade,
		// so the change is instant.
		currentColumn = targetColumn = column;
	}
	
	public static void FadeGradingColumn(float column)
	{
		FadeGradingColumn(column, 1);
	}
	
	/// <summary>
	/// Only records the fade; Update moves currentColumn toward the target over time seconds.
	/// </summary>
	public static void FadeGradingColumn(float column, float time)
	{
		gradingFadeStart = Time.time;
		gradingFadeTime  = time;
		targetColumn     = column;
	}
	
	/// <summary>
	/// Creates one material per stripe and lines flag on first use and caches it. The Sky stripe
	/// uses the sky shader in both variants, and the lines variant also binds LinesTexture to
	/// _Lines.
	/// </summary>
	public static Material GetMaterial(FxGradingStripe stripe, bool lines)
	{
		int stripeIndex = (int)stripe;
		bool sky = stripe == FxGradingStripe.Sky;
		
		if (!lines)
		{
			if (!stripeMaterials[stripeIndex])
			{
				stripeMaterials[stripeIndex] = new Material(sky ? fxManager.gradingSkyShader : fxManager.gradingShader);
				stripeMaterials[stripeIndex].name = "Grading Material (" + stripe + ")";
				stripeMaterials[stripeIndex].mainTexture = GradingTexture;
			}
			
			return stripeMaterials[stripeIndex];
		}
		else
		{
			if (!stripeLinesMaterials[stripeIndex])
			{
				stripeLinesMaterials[stripeIndex] = new Material(sky ? fxManager.gradingSkyShader : fxManager.gradingLinedShader);
				stripeLinesMaterials[stripeIndex].name = "Grading Lines Material (" + stripe + ")";
				stripeLinesMaterials[stripeIndex].mainTexture = GradingTexture;
				stripeLinesMaterials[stripeIndex].SetTexture("_Lines", LinesTexture);
			}
			
			return stripeLinesMaterials[stripeIndex];
		}
	}
	
	public static void Start(FxManager fxm)
	{
		fxManager = fxm;
		SwitchGradingRow((int)fxm.gradingRow);
		SwitchGradingColumn(0);
		ChangeFogColor(0);
	}
	
	public static void ChangeFogColor(int index)
	{
		if (fxManager.fogColors.Length == 0)
			return;
		
		// An index past the end uses the last colour; with no colours at all, the fog stays
		// unchanged.
		RenderSettings.fogColor = fxManager.fogColors[Mathf.Min(fxManager.fogColors.Length - 1, index)];
	}
	
	public static void Update(float dt)
	{
		// Keeps the target inside columns 0 to 7.
		targetColumn = Mathf.Clamp(targetColumn, 0, GradingTextureColumnCount - 1);
		
		if (currentColumn != targetColumn)
		{
			// t is the fraction of the fade duration that has passed. Because Lerp starts from the
			// column already moved, the motion slows as it nears the target and lands exactly on
			// it once t reaches 1.
			currentColumn = Mathf.Lerp(currentColumn, targetColumn, Mathf.Clamp01((Time.time - gradingFadeStart) / gradingFadeTime));
		}
		
		// Adds one texel of margin; for example row 3 gives (384 + 1)/1024 and column 2.5 gives
		// (320 + 1)/1024.
		float rowOffset    = currentRow    * GradingTextureRowHeight    * GradingTexturePixelSize + GradingTexturePixelSize;
		float columnOffset = currentColumn * GradingTextureColumnWidth  * GradingTexturePixelSize + GradingTexturePixelSize;
		
		// Only materials that GetMaterial has already created receive the offsets.
		for (int i = 0; i < GradingTextureStripeCount; ++i)
		{
			if (stripeMaterials[i])
			{
				stripeMaterials[i].SetFloat("_GradingRowOffset",    rowOffset   );
				stripeMaterials[i].SetFloat("_GradingColumnOffset", columnOffset);
			}
			
			if (stripeLinesMaterials[i])
			{
				stripeLinesMaterials[i].SetFloat("_GradingRowOffset",    rowOffset   );
				stripeLinesMaterials[i].SetFloat("_GradingColumnOffset", columnOffset);
			}
		}
		
		// The music materials also get the global bounce power and the smoothed low, mid and high
		// pulse from FxMixer.Beats.
		MusicFxMaterial.SetFloat("_GradingRowOffset", rowOffset);
		MusicFxMaterial.SetFloat("_GradingColumnOffset", columnOffset);
		MusicFxMaterial.SetFloat("_GlobalPower", MusicEffect.GlobalBouncePower);
		MusicFxMaterial.SetVector("_TwitchScale", FxMixer.Beats);
		
		MusicFxNoFogMaterial.SetFloat("_GradingRowOffset", rowOffset);
		MusicFxNoFogMaterial.SetFloat("_GradingColumnOffset", columnOffset);
		MusicFxNoFogMaterial.SetFloat("_GlobalPower", MusicEffect.GlobalBouncePower);
		MusicFxNoFogMaterial.SetVector("_TwitchScale", FxMixer.Beats);
	}

    /// <summary>
    /// Caches the loaded asset. A failed load logs and returns null, and since storage stays null,
    /// the load and the log repeat on every access.
    /// </summary>
    private static Material LoadMaterial(ref Material storage, string resource)
    {
        if (storage == null)
        {
            storage = Resources.Load(resource, typeof(Material)) as Material;
            if (storage == null)
            {
                D.LogError(String.Format("Could not resource {0} (Material)", resource));
            }
        }

        return storage;
    }

    private static Texture2D LoadTexture(ref Texture2D storage, string resource)
    {
        if (storage == null)
        {
            storage = Resources.Load(resource, typeof(Texture2D)) as Texture2D;
            if (storage == null)
            {
                D.LogError(String.Format("Could not resource {0} (Texture2D)", resource));
            }
        }

        return storage;  
    }
}
