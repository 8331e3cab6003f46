/*
 * Displays a prefab loaded from strPath as a child model that horizontal drags rotate. While
 * enabled, it hides a panel in the Home or Navigate state and shows it again on disable. After
 * loading, the model is posed from its ShipParam, its animations are stopped, and an optional
 * equip_show clip is cross-faded. Particle sizes stay zero until this object's own Animation
 * stops; Update then applies them and keeps the equip_show animations matching the PlayerAni flag.
 */
using UnityEngine;

public class UIModel : MonoBehaviour
{
	public float RotationSpeed = 300;
	
	GameObject mCurObj = null;
	
	public string strPath = string.Empty;
	
	UnityEngine.Animation[] mAnis;
	
	Animation mSelfAni;
	
	bool mbWartForParticle = false;

	bool mbPlayerAni = true;


	
	bool mbCanDrag = true;
	
	/// <summary>
	/// An unchanged path is ignored; a new one destroys the current model and starts a load.
	/// </summary>
	public void SetPath(string astrPath)
	{
		if (strPath == astrPath)
		{
			return;
		}
		
		ClearModel();
		strPath = astrPath;
		UpdateModel();
	}

	public void PlayerAni(bool abFlag)
	{
		mbPlayerAni = abFlag;
	}
	
	public void SetCanDrag(bool abDrag)
	{
		mbCanDrag = abDrag;
		// Requires a BoxCollider on this object.
		gameObject.GetComponent<BoxCollider>().enabled = mbCanDrag;
	}
	
	void Start()
	{
		mSelfAni = GetComponent<Animation>();
	}
	
	void OnEnable()
	{
		string strname = GameState.Current.GetName();
		if (strname == "Home")
		{
			BuildFinishUI_List.Hide();
		}
		else if (strname == "Navigate")
		{
			NavigateInfoPanel.Hide();
		}
		// A path set while inactive was not loaded, so loading is retried here when no model
		// exists.
		if (mCurObj == null)
		{
			UpdateModel();
		}
	}
	
	void OnDisable()
	{		
		if(GameState.Current == null)
		{
			return;
		}
		
		string strname = GameState.Current.GetName();
		if (strname == "Home")
		{
			BuildFinishUI_List.Show();
		}
		else if (strname == "Navigate")
		{
			NavigateInfoPanel.Show();
		}
	}
	
	void OnDestroy()
	{
		ClearModel();
	}
	
	void UpdateModel()
	{
		// Loading starts a coroutine, which Unity cannot run on an inactive object; OnEnable
		// retries later.
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		if (strPath == string.Empty)
		{
			return;
		}

		UIResHelper.Get(this.gameObject).LoadRes(gameObject, strPath, CallBackModel);
	
	}
	
	void Update()
	{
		if (mCurObj == null)
		{
			return;
		}

		// mSelfAni comes from Start. All model handling waits while it plays.
		if (mSelfAni.isPlaying)
		{
			return;
		}
		
		// One-shot: restores the particle sizes that CallBackModel zeroed.
		if (mbWartForParticle)
		{
			ModifyParticleSys();
			mbWartForParticle = false;
		}

		foreach (UnityEngine.Animation ani in mAnis)
		{
			// Only animations that have an equip_show clip are started or stopped.
			AnimationState state = ani["equip_show"];
			if (state != null)
			{
				if (ani.isPlaying != mbPlayerAni)
				{
					if (mbPlayerAni)
					{
						ani.Play();
					}
					else
					{
						ani.Stop();
					}
				}
			}
		}
	}
	
	void CallBackModel(GameObject obj)
	{
		// Whichever load completes last replaces the model currently shown.
		if (mCurObj != null)
		{
			ClearModel();
		}

		mCurObj = obj;
		
		LayerTool.SetLayer(mCurObj, gameObject.layer);
		ShipParam Data = mCurObj.GetComponent<ShipParam>();
		// A prefab without a ShipParam gets one with a 0.2 scale.
		if (Data == null)
		{
			mCurObj.AddComponent<ShipParam>();
			Data = mCurObj.GetComponent<ShipParam>();
			Data.ShipScale = new Vector3(0.2f, 0.2f, 0.2f);
		}
		
		if (null == Data)
		{
			Debug.LogError("ship Render to Textue Param is NULL");
			return;
		}
		
		mCurObj.transform.localScale = new Vector3(Data.ShipScale.x, Data.ShipScale.y, Data.ShipScale.z);
		mCurObj.transform.eulerAngles = new Vector3(Data.ShipEulerAngles.x, Data.ShipEulerAngles.y, Data.ShipEulerAngles.z);
		mCurObj.transform.localPosition = new Vector3(Data.ShipPostion.x, Data.ShipPostion.y, Data.ShipPostion.z);
		mAnis = mCurObj.GetComponentsInChildren<Animation>();
		foreach (UnityEngine.Animation ani in mAnis)
		{
			ani.Stop();
		}

		if (mCurObj.animation != null && mCurObj.animation["equip_show"] != null)
		{
			// Layer 1 lets the clip blend over layer-0 clips.
			mCurObj.animation["equip_show"].layer = 1;
			mCurObj.animation.CrossFade("equip_show");
		}

		// Particles are hidden until Update finds the intro animation finished.
		HideParticleSys();
		mbWartForParticle = true;
	}
	
	void OnDrag(Vector2 delta)
	{
		if (!mbCanDrag)
		{
			return;
		}
		
		if (mCurObj == null)
		{
			return;
		}
		
		// Movement within 0.5 either way is ignored. Each event turns the model by a fixed step,
		// whatever the drag length: at 300 degrees per second and a 0.016 s frame, that is about
		// 4.8 degrees. A rightward drag lowers the yaw.
		if (delta.x > 0.5f)
		{
			// Detached while turning so that the rotation is set in world space. Reparenting then
			// keeps its world pose, and the scale is reset from ShipParam.
			mCurObj.transform.parent = null;
			Vector3 vDir = mCurObj.transform.localRotation.eulerAngles;
	
			vDir.y += Time.deltaTime * -RotationSpeed;
			mCurObj.transform.localRotation = Quaternion.Euler(vDir);
			mCurObj.transform.parent = transform;
			
			ShipParam Data = mCurObj.GetComponent<ShipParam>();
			if (null == Data)
			{
				Debug.LogError("ship Render to Textue Param is NULL");
				return;
			}
			mCurObj.transform.localScale = new Vector3(Data.ShipScale.x, Data.ShipScale.y, Data.ShipScale.z);
			ModifyParticleSys ();
		}
		else if (delta.x < -0.5f)
		{
			mCurObj.transform.parent = null;
			Vector3 vDir = mCurObj.transform.localRotation.eulerAngles;
	
			vDir.y += Time.deltaTime * RotationSpeed;
			mCurObj.transform.localRotation = Quaternion.Euler(vDir);
			mCurObj.transform.parent = transform;
			
			ShipParam Data = mCurObj.GetComponent<ShipParam>();
			if (null == Data)
			{
				Debug.LogError("ship Render to Textue Param is NULL");
				return;
			}
			mCurObj.transform.localScale = new Vector3(Data.ShipScale.x, Data.ShipScale.y, Data.ShipScale.z);
			ModifyParticleSys();
		}
	}
	
	public void ClearModel()
	{
		if (mCurObj == null)
		{
			return;
		}
		// Unity destroys the object at the end of the frame.
		Object.Destroy(mCurObj);
		mCurObj = null;
	}
	
	void ModifyParticleSys()
	{
		UIParticleSysParam []ParticleSyses = mCurObj.GetComponentsInChildren<UIParticleSysParam>();
		for(int i = 0; i < ParticleSyses.Length; i ++)
		{
			ParticleSyses[i].ApplyUIParam();
		}
	}

	void HideParticleSys()
	{
		UIParticleSysParam[] ParticleSyses = mCurObj.GetComponentsInChildren<UIParticleSysParam>();
		for(int i = 0; i < ParticleSyses.Length; i++)
		{
			ParticleSyses[i].SetParticleSysSize(0);
		}
	}
	
}
