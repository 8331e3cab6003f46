/*
 * Fades this object's renderer in or out over liftTime seconds. It swaps in a Transparent/Diffuse
 * copy of the material, drives that copy's alpha each frame, then puts the original material back.
 * DoIn and DoOut reset the countdown and enable the component, and Update calls DoEnd, which
 * disables it, once the time runs out.
 */
using UnityEngine;

public class FadeEffect : MonoBehaviour
{
    Material mFadeMaterial = null;
    Material mSrcMaterial = null;

    float mRemainTime = 0;

    public float liftTime = 1;
    bool mInOrOut = true;

    void Awake()
    {
        // The copy is built once, in Awake, from the renderer's material at that moment; later
        // material changes are not picked up.
        if (mFadeMaterial == null && renderer != null && renderer.material != null)
        {
            mSrcMaterial = renderer.material;
            mFadeMaterial = new Material(Shader.Find("Transparent/Diffuse"));

            mFadeMaterial.CopyPropertiesFromMaterial(mSrcMaterial);
        }
    }

    void Update()
    {
        mRemainTime -= Time.deltaTime;
        float v = 0;
        if (mRemainTime > 0)
        {
            if (mInOrOut)
            {
                // Fading in, alpha rises from 0 to 1: with liftTime 1 and 0.25 left, alpha is
                // 0.75, while fading out gives 0.25 at the same point.
                v = (liftTime - mRemainTime) / liftTime;
            }
            else
            {
                v = mRemainTime / liftTime;
            }
          
            if (mFadeMaterial != null)
            {
                Color c = mFadeMaterial.color;
                c.a = v;
                mFadeMaterial.color = c;
            }
        }
        else
        {
            DoEnd();
        }
    }

    public void DoIn()
    {
        if (mFadeMaterial != null && renderer != null)
        {

            Color c = mFadeMaterial.color;
            c.a = 0;
            mFadeMaterial.color = c;

            renderer.material = mFadeMaterial;
        }

        mRemainTime = liftTime;
        mInOrOut = true;
        this.enabled = true;
    }

    public void DoOut()
    {
        if (mFadeMaterial != null && renderer != null)
        {

            Color c = mFadeMaterial.color;
            c.a = 1;
            mFadeMaterial.color = c;
            renderer.material = mFadeMaterial;
        }

        mRemainTime = liftTime;
        mInOrOut = false;
        this.enabled = true;
    }

    public void DoEnd()
    {
        this.enabled = false;

        if (mSrcMaterial != null && renderer != null)
        {
            renderer.material = mSrcMaterial;
        }
    }
}
