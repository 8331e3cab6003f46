/*
 * Flashes this object's renderer by swapping in a copy of its material that uses the
 * Flare/Self-Illumin/Specular shader. Update drives the copy's _Flare value up and back down over
 * twice the time field, then DoEnd restores the original material.
 */
using UnityEngine;

public class FlareEffect : MonoBehaviour
{
	Material mFlareMaterial=null;
	Material mSrcMaterial=null;

	float mRemainTime=0;

	public float time = 0.1f;
	public float brightness = 0.3f;
	public Color baseColor = Color.white;

	void Awake()
	{
		if (mFlareMaterial == null && renderer!=null&&renderer.material!=null) {
			mSrcMaterial=renderer.material;
			mFlareMaterial=new Material(Shader.Find ("Flare/Self-Illumin/Specular"));

			mFlareMaterial.CopyPropertiesFromMaterial(mSrcMaterial);
		}
	}

	/// <summary>
	/// Call after the renderer's material changes, so both the flare copy and the restored original
	/// match the new material.
	/// </summary>
	public void UpdateMaterial()
	{
		if (renderer != null && renderer.material != null)
		{
			mSrcMaterial=renderer.material;
			mFlareMaterial=new Material(Shader.Find ("Flare/Self-Illumin/Specular"));
			
			mFlareMaterial.CopyPropertiesFromMaterial(mSrcMaterial);
		}
	}

	void Update()
	{
		mRemainTime-=Time.deltaTime;
		float v=0;
		// The ramp rises then falls: with time 0.1, v is 0.5 at 0.15 left, peaks at 1 at 0.1 left
		// and is 0.5 again at 0.05 left; v is then scaled by brightness.
		if (mRemainTime>time) {
			v=(time*2-mRemainTime)/time;
		} else if (mRemainTime>0) {
			v=mRemainTime/time;
		} else {
			v=0;
			DoEnd();
		}

		if (mFlareMaterial != null) {
			mFlareMaterial.SetFloat("_Flare", v*brightness);
			mFlareMaterial.SetColor("_Color", baseColor);
		}
	}

	public void DoBegin()
	{
		mRemainTime=time*2;

		if (mFlareMaterial != null&&renderer!=null) {
			renderer.material=mFlareMaterial;
		}

		this.enabled=true;
	}
	
	public void DoEnd()
	{
		this.enabled=false;

		if (mSrcMaterial != null&&renderer!=null&&renderer.material!=null) {
			renderer.material=mSrcMaterial;
		}
	}
}
