/*
 * Scrolls the renderer's main texture offset at a fixed rate per axis, derived from total game
 * time.
 */
using UnityEngine;

public class CS_ScrollUV : MonoBehaviour
{
    public float scrollSpeed_X = 0.5f;
    public float scrollSpeed_Y = 0.5f;

    void Update()
    {
        float offset_X = Time.time * scrollSpeed_X;
        float offset_Y = Time.time * scrollSpeed_Y;

        renderer.material.mainTextureOffset = new Vector2(offset_X, offset_Y);
    }
}
