/*
 * Passes the camera image through a material built from the Custom/CamMetaBallRender shader, in
 * edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MetaballShader : MonoBehaviour
{
    public Shader shader = new Shader();
    /// <summary>
    /// Static, so every instance shares one lazily created material that is hidden and never saved.
    /// </summary>
    private static Material m_Material;
	
    protected static Material material {
        get {

            if (m_Material == null)
            {
				m_Material = new Material(Shader.Find("Custom/CamMetaBallRender"));
				m_Material.hideFlags = HideFlags.HideAndDontSave;
                m_Material.shader.hideFlags = HideFlags.HideAndDontSave;;
            }
            return m_Material;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
