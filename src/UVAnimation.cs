/*
 * Scrolls the renderer's main texture leftward at velocity units per second.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour {

    public float velocity = 1.0f;

    void Update()
    {
        if (renderer != null)
        {
            Vector2 offset = renderer.material.mainTextureOffset;
            // With velocity 1 over 0.5 seconds, offset.x falls by 0.5.
            offset.x -= Time.deltaTime * velocity;
            renderer.material.mainTextureOffset = offset;
        }
    }
}
