using UnityEngine;

/// <summary>
/// Sprite text whose line offsets are snapped to whole units so the glyphs stay pixel-aligned.
/// </summary>
[AddComponentMenu("Text/Pixel-correct Sprite Text"), RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class PixelCorrectSpriteText : SpriteText
{
    protected override void RebuildMesh()
    {
        m_rebuildMesh = false;

        // Try the substitute if the font is for a non-supported device
        SpriteFont font = FontManager.GetSubstituteSpriteFont(Font);

        var mesh = font.BuildMesh(Text, Alignment, Anchor, LineSpacing, true, WrapWidth);

        // Set texture on the material
        if (renderer && renderer.material)
        {
            renderer.material.mainTexture = font.Texture;
        }

        // Clean up old meshes
        var meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            // Typical interface changes
            if (!Application.isEditor || Application.isPlaying)
            {
                Destroy(meshFilter.sharedMesh);
            }
            else
            {
                DestroyImmediate(meshFilter.sharedMesh);
            }
        }

        // Set mesh
        meshFilter.sharedMesh = mesh;
    }
}
