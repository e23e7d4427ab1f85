using UnityEngine;

/// <summary>
/// Contains an atlas texture and has the ability to generate materials given options of material type
/// </summary>
public class Atlas : ScriptableObject
{
    public Texture2D texture;

    protected Material[] m_materials = null;

    public Material GetMaterial(SpriteMaterial m)
    {
        int index = (int)m;

        // Invalidate shared materials
        if (m_materials == null || m_materials.Length != Sprite.ShaderCount)
        {
            m_materials = new Material[Sprite.ShaderCount];
        }
        // Generate shaders on demand
        if (m_materials[index] == null)
        {
            m_materials[index] = new Material(Sprite.GetShaderForMaterial(m));
            m_materials[index].mainTexture = texture;
            m_materials[index].name = name + ": " + m;
        }

        return m_materials[index];
    }
}
