/*
 * On each physics step, sets every material on the mesh renderers of this object and its children
 * to the colour built from the four public channel fields.
 */
using UnityEngine;

public class ColorTester : MonoBehaviour
{

    public float color_Red;
    public float color_Green;
    public float color_Blue;
    public float color_Alpha;


    /// <summary>
    /// Renderers are looked up again on every step, so renderers added under the object later are
    /// recoloured too.
    /// </summary>
    void FixedUpdate()
    {
        MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            Material[] materials = meshRenderer.materials;
            foreach (Material m in materials)
            {
                m.color = new Color(color_Red, color_Green, color_Blue, color_Alpha);
            }
        }
    }
}
