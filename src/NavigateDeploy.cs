/*
 * Drives one star marker on the navigation map. On Awake it registers its transform with
 * NavigateMap, and it forwards clicks and drags to the map and the drag layer. Start fills the
 * label from table data by deploy type and sets the icon once. While enabled, it reruns the icon
 * check whenever OnMapCheckResearch fires.
 */
using UnityEngine;

public class NavigateDeploy : MonoBehaviour
{
	public int deployID;

	public UILabel textLabel;

	[SerializeField]
	private string mNotOpenIcon = "TempStar_enter_001";

	[SerializeField]
	private string mCantResearchIcon = "TempStar_enter_004";

	private UISprite mStarIcon;


	private void Awake()
	{
		// If another marker is already registered under the same ID, NavigateMap destroys that
		// marker's GameObject and keeps this transform instead.
		NavigateMap.RegisterDeploy(this.deployID, base.transform);
	}


	private void Start()
	{
		// A deploy ID of 0 marks an unconfigured marker, which is destroyed with an error log.
		if (this.deployID == 0)
		{
			Debug.LogError("Please! Fill the DEPLOY ID FIRST! You Asshole!");
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.mStarIcon == null)
		{
			// The icon is the sprite on the UIButton's tween target, so this object needs a
			// UIButton whose tweenTarget carries a UISprite.
			this.mStarIcon = base.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>();
		}
		if (this.textLabel != null)
		{
			this.textLabel.gameObject.SetActive(true);
			MapDeployField field = Table<MapDeployField>.GetField((uint)this.deployID);
			if (field.DeployType == (int)DEPLOY_TYPE.SPACE_PVP)
			{
				SpacePVPSimpleData simplePlayerByDeployID = SpacePVPMgr.Instance.GetSimplePlayerByDeployID((uint)this.deployID);
				this.textLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.SpacePvpPlayerLabelFormat), simplePlayerByDeployID.m_szName, simplePlayerByDeployID.m_Level.ToString());
				this.textLabel.MakePixelPerfect();
			}
			else if (field.DeployType == (int)DEPLOY_TYPE.MINING)
			{
				// A mining star gets the formatted label only when it is the star of the player's
				// captured mining point; otherwise it shows the plain name.
				if (this.CheckMining(field))
				{
					this.textLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.MiningStarInfo), field.DeployName);
				}
				else
				{
					this.textLabel.text = field.DeployName;
				}
				this.textLabel.MakePixelPerfect();
			}
			else
			{
				// Deploy types other than space PvP and mining hide the label.
				this.textLabel.gameObject.SetActive(false);
			}
		}
		this.CheckStarState(null);
	}


	private void OnClick()
	{
		NavigateMap.Clicked((uint)this.deployID);
	}


	private void OnEnable()
	{
		EventMgr.RegisterEvent(EventEnum.OnMapCheckResearch, new EventMgr.Fun(this.CheckStarState));
	}


	private void OnDisable()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnMapCheckResearch, new EventMgr.Fun(this.CheckStarState));
	}


	private void OnDrag(Vector2 delta)
	{
		NavigateMap_DragLayer.DragEvent(delta);
	}


	private void CheckStarState(EventArgEx arg)
	{
		if (this.mStarIcon == null)
		{
			return;
		}
		// An unopened star gets the not-open icon. An open research star with a research count of
		// 0 gets the can't-research icon. In every other case the sprite is left as it is.
		if (!this.CheckArrived())
		{
			this.mStarIcon.spriteName = this.mNotOpenIcon;
		}
		else if (PlayerInterface.IsStarResearch((uint)this.deployID) && !this.CheckResearch())
		{
			this.mStarIcon.spriteName = this.mCantResearchIcon;
		}
	}


	private bool CheckResearch()
	{
		return 0 < PlayerInterface.GetStarResearchCount((uint)this.deployID);
	}


	private bool CheckArrived()
	{
		return PlayerInterface.IsStarOpen((uint)this.deployID);
	}


	private bool CheckMining(MapDeployField mdf)
	{
		// A captured mining ID of 0 or less means nothing is captured, and the check returns
		// false.
		int capturedMining = (int)Player.PlayerBase.mCapture.GetCapturedMining();
		if (0 < capturedMining)
		{
			MiningPointField field = Table<MiningPointField>.GetField((uint)capturedMining);
			if ((int)field.mMiningStarID == mdf.ID)
			{
				return true;
			}
		}
		return false;
	}
}
