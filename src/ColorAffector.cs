/*
 * Recolours every material on this object's mesh renderers, children included, to a colour given
 * through SetColor, but only once, in Start.
 */
using UnityEngine;

public class ColorAffector : MonoBehaviour
{
    bool mNeedChangeColor = false;
    Color mTargetColor = Color.white;


    void Start()
    {
        if (mNeedChangeColor)
        {
            MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
            
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                Material[] materials = meshRenderer.materials;
                foreach (Material m in materials)
                {
                    m.color = mTargetColor;
                }
            }
        }
    }

    /// <summary>
    /// Calling this after Start has run has no visible effect, since the colour is only applied
    /// there.
    /// </summary>
    public void SetColor(Color newColor)
    {
        mTargetColor = newColor;

        mNeedChangeColor = true;
    }


   
}
