/*
 * Base class for tech-center entries. SetInfo stores the building guid, building level and tech
 * id, reads the saved tech level (0 when no archive exists) and then calls the subclass's OnShow.
 * Shared helpers set label text with red or white colour, read string-table text, set sprites and
 * grey state, and format seconds as time.
 */
using UnityEngine;

public abstract class TechCenterTmplPanel : TechUIEventDispatch {
	
	// 建筑的ID
	protected ulong mBuildGuid;
	
	// 建筑的等级
	protected int mBuildLv;
	
	// 科技的ID
	protected int mTechID;
	
	// 科技的等级
	protected int mTechLv;
	
	#region 设置数据的接口
	// 设置建筑数据
	public void SetInfo (ulong aiBuildGuid, int aiBuildLv, int aiTechID) {
		mBuildGuid = aiBuildGuid;
		mBuildLv = aiBuildLv;
		mTechID = aiTechID;
		
		TechnologyArchive archive = HomeData.GetTechnologyArchive(mTechID);
		if (archive == null) {
			mTechLv = 0;
		} else {
			mTechLv = (int)archive.muTechnologyLevel;
		}
		
		// Called only after all four fields are set, so OnShow can rely on them.
		OnShow();
	}
	
	protected abstract void OnShow();
	
	#endregion
	
	//--------------------------公共方法
	protected void SetLabelText(UILabel aLabel, string aStr) {
		aLabel.text = aStr;
	}
	
	protected void SetLabelText(UILabel aLabel, string aStr, bool abRed) {
		aLabel.text = aStr;
		SetTextScriptClr(aLabel, abRed);
	}
	
	private void SetTextScriptClr(UILabel aLabel, bool abRed) {
		if (abRed) {
			aLabel.color = GameTool.StringToColor("FF4C4C");
		} else {
			aLabel.color = Color.white;
		}
	}
	
	// 获取字典表的文本
	protected string GetStrDicContent(STRDIC_TYPE eType) {
		StrDicField strTab = Table<StrDicField>.GetField((int)eType);
		return strTab.mStrContent;
	}
	
	protected void SetImg(UISprite aSprite, string aImgSet, string aImg) {
		UIResHelper.SetSpriteImg(aSprite, aImgSet, aImg);
	}

	protected void SetImgGray(UISprite aSprite, bool abGray) {
		aSprite.SetGray(abGray);
	}
	
	// 格式化时间
	protected string GetFormatTime(int aiTime) {
		string tmpStrTime = string.Empty;
		
		// 1秒的显示格式 00:00:0x
		
		// 小时
		int hour = aiTime / 3600;
		int min = aiTime % 3600 / 60;
		int sec = aiTime % 60;
		
		// 格式化小时
		if (hour < 10) {
			tmpStrTime += "0";	
		}
		
		tmpStrTime += hour + ":";
		
		// 格式化分钟
		if (min < 10) {
			tmpStrTime += "0";
		}
		
		tmpStrTime += min + ":";
		
		// 格式化秒
		if (sec < 10) {
			tmpStrTime += "0";
		}
		
		tmpStrTime += sec;
		
		return tmpStrTime;
	}
}
