/*
 * Swaps the renderer's main texture for textureForSealAndTrial when asked. Change stores a pending
 * type, which Start applies once. Update applies any pending type and then resets it to eUnKnow,
 * so each request runs once.
 */
using UnityEngine;

public class ModelChangeScript : MonoBehaviour 
{
	public enum ChangeType{
		eUnKnow,
		eSealAndTrialMaterials,
		eMax
	}
	public Texture textureForSealAndTrial;
	private ChangeType mChangeType = ChangeType.eUnKnow;

    public void Change(ChangeType aType)
	{
		mChangeType = aType;
    }

    void Start()
    {
        CheckChange();
    }

	void Update(){
		if (mChangeType == ChangeType.eUnKnow) 
		{
			return;
		}

		CheckChange ();
		mChangeType = ChangeType.eUnKnow;

	}

	void CheckChange()
	{
		if (mChangeType == ChangeType.eSealAndTrialMaterials) 
		{
			ChangeSealAndTrialMaterials();
		}
	}
	void ChangeSealAndTrialMaterials()
	{
		gameObject.renderer.material.mainTexture = textureForSealAndTrial;
        FlareEffect efc = gameObject.GetComponent<FlareEffect>();
        if (efc != null)
        {
            // A FlareEffect on the same object, if present, refreshes its material after the
            // texture change.
            efc.UpdateMaterial();
        }
	}
 }
