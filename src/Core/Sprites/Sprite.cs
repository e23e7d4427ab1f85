using UnityEngine;
using System.Collections;

// The game's quad sprite: shows one SpriteUV frame of an atlas, centred on the object, size.x by size.y world
// units, with the atlas material of the chosen SpriteMaterial. m_topBorder/m_bottomBorder (0..1) crop the quad
// and its UVs from the top/bottom. A null frame hides the renderer.
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Sprite/Sprite")]
public class Sprite : MonoBehaviour
{
	// Indexed by SpriteMaterial.
	protected static readonly string[] kShaderNames =
	{
		"Sprite/Solid",
		"Sprite/Alpha Blended",
		"Sprite/Premultiplied Alpha",
		"Sprite/Additive",
		"Sprite/Multiplicative",
		"Sprite/Mask Solid",
		"Sprite/Mask Additive",
		"Sprite/Masked Additive",
		"Sprite/Masked Alpha Blended"
	};

	public SpriteUV m_spriteUV;
	public SpriteMaterial m_material = SpriteMaterial.AlphaBlended;
	public float m_topBorder;
	public float m_bottomBorder;

	protected Mesh m_mesh;
	protected Atlas m_appliedAtlas;
	protected SpriteMaterial m_appliedMaterial;
	protected int m_fadeId;
	protected bool m_fading;
	protected float m_opaqueAlpha;

	public static int ShaderCount
	{
		get { return kShaderNames.Length; }
	}

	public static Shader GetShaderForMaterial(SpriteMaterial material)
	{
		return Shader.Find(kShaderNames[(int)material]);
	}

	public SpriteMaterial SpriteMaterial
	{
		get { return m_material; }
		set
		{
			m_material = value;
			ApplyMaterial();
		}
	}

	public SpriteUV GetSpriteUV()
	{
		return m_spriteUV;
	}

	public void SetSpriteUV(SpriteUV uv)
	{
		m_spriteUV = uv;
		SyncWithAtlas();
		renderer.enabled = uv != null;
	}

	// Rebuilds the quad from the current frame, borders and material.
	public void SyncWithAtlas()
	{
		if (m_spriteUV == null)
		{
			return;
		}
		ApplyMaterial();
		if (m_mesh == null)
		{
			m_mesh = new Mesh();
			m_mesh.name = name;
			GetComponent<MeshFilter>().mesh = m_mesh;
		}

		Rect r = m_spriteUV.rect;
		Vector2 size = m_spriteUV.size;
		float left = -size.x * 0.5f;
		float right = size.x * 0.5f;
		float bottom = -size.y * 0.5f + m_bottomBorder * size.y;
		float top = size.y * 0.5f - m_topBorder * size.y;
		float vBottom = r.yMin + m_bottomBorder * r.height;
		float vTop = r.yMax - m_topBorder * r.height;

		m_mesh.Clear();
		m_mesh.vertices = new Vector3[]
		{
			new Vector3(left, bottom, 0f), new Vector3(right, bottom, 0f),
			new Vector3(left, top, 0f), new Vector3(right, top, 0f)
		};
		m_mesh.uv = new Vector2[]
		{
			new Vector2(r.xMin, vBottom), new Vector2(r.xMax, vBottom),
			new Vector2(r.xMin, vTop), new Vector2(r.xMax, vTop)
		};
		m_mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		m_mesh.RecalculateBounds();
	}

	// Snaps the quad's edges to whole pixels (one world unit is one design-screen pixel).
	public void AlignToScreen()
	{
		if (m_spriteUV == null)
		{
			return;
		}
		Vector3 p = transform.position;
		p.x = Mathf.Round(p.x - m_spriteUV.size.x * 0.5f) + m_spriteUV.size.x * 0.5f;
		p.y = Mathf.Round(p.y - m_spriteUV.size.y * 0.5f) + m_spriteUV.size.y * 0.5f;
		transform.position = p;
	}

	// Cross-fades to another frame over the given time; null fades out and then hides. A later fade takes over.
	public Coroutine FadeToSpriteUV(SpriteUV uv, float seconds)
	{
		return StartCoroutine(Fade(uv, seconds, ++m_fadeId));
	}

	protected IEnumerator Fade(SpriteUV uv, float seconds, int id)
	{
		if (!m_fading)
		{
			m_opaqueAlpha = renderer.material.color.a;
			m_fading = true;
		}
		bool shown = m_spriteUV != null && renderer.enabled;
		float startAlpha = shown ? renderer.material.color.a : 0f;
		float endAlpha = uv != null ? m_opaqueAlpha : 0f;

		// The old frame fades out on a temporary copy while the new one fades in.
		Sprite ghost = null;
		float ghostAlpha = startAlpha;
		if (shown && uv != null && uv != m_spriteUV)
		{
			ghost = MakeGhost(ghostAlpha);
			startAlpha = 0f;
		}
		if (uv != null)
		{
			SetSpriteUV(uv);
		}

		for (float t = 0f; t < seconds && id == m_fadeId; t += Time.deltaTime)
		{
			float f = t / seconds;
			SetAlpha(renderer, Mathf.Lerp(startAlpha, endAlpha, f));
			if (ghost)
			{
				SetAlpha(ghost.renderer, ghostAlpha * (1f - f));
			}
			yield return 0;
		}

		if (ghost)
		{
			Destroy(ghost.gameObject);
		}
		if (id != m_fadeId)
		{
			yield break;
		}
		m_fading = false;
		SetAlpha(renderer, m_opaqueAlpha);
		if (uv == null)
		{
			SetSpriteUV(null);
		}
	}

	protected Sprite MakeGhost(float alpha)
	{
		GameObject go = new GameObject(name + " (fading)", typeof(Sprite));
		go.layer = Layer.IgnoreRaycast;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;

		Sprite ghost = go.GetComponent<Sprite>();
		ghost.m_topBorder = m_topBorder;
		ghost.m_bottomBorder = m_bottomBorder;
		ghost.m_material = m_material;
		ghost.SetSpriteUV(m_spriteUV);
		SetAlpha(ghost.renderer, alpha);
		return ghost;
	}

	protected static void SetAlpha(Renderer r, float alpha)
	{
		Color c = r.material.color;
		c.a = alpha;
		r.material.color = c;
	}

	// Atlas materials are shared (fades and tints use the renderer's own copy); only switch when the atlas or
	// material kind changes, so a per-object tint stays.
	protected void ApplyMaterial()
	{
		if (m_spriteUV == null || m_spriteUV.atlas == null)
		{
			return;
		}
		if (m_spriteUV.atlas != m_appliedAtlas || m_material != m_appliedMaterial)
		{
			m_appliedAtlas = m_spriteUV.atlas;
			m_appliedMaterial = m_material;
			renderer.sharedMaterial = m_appliedAtlas.GetMaterial(m_material);
		}
	}

	protected void Awake()
	{
		if (m_spriteUV != null)
		{
			SyncWithAtlas();
		}
		else
		{
			renderer.enabled = false;
		}
	}
}
