/*
 * Shows a talk tip for a commander portrait when it is clicked, picking lines from the commander's
 * talk table either in order or at random. The commander ID comes from the sprite on the same
 * object and is retried on each click. Disabling the object clears the ID and the talk index.
 */
using UnityEngine;

public class CommanderTalk : MonoBehaviour 
{
	public int CommanderID;
	public bool cycleTalk;
	public int talkIdx;
	public Transform showTipPos;

	// Use this for initialization
	void Start () 
	{
		TryLoadCommanderID();
	}

	void OnDisable()
	{
		Clear();
	}

	void Clear()
	{
		CommanderID = 0;
		talkIdx = 0;
	}

	void TryLoadCommanderID()
	{
		if (CommanderID > 0)
		{
			return;
		}

		SpriteLoader spLoader = this.GetComponent<SpriteLoader>();
		if (spLoader != null)
		{
			// The key is the last segment of the atlas path joined to the sprite name, e.g.
			// atlasPath "UI/Heads" with spriteName "h01" gives "Headsh01".
			string[] splits = spLoader.atlasPath.Split('/');
			string path = splits[splits.Length - 1] + spLoader.spriteName;
			CommanderID = CommanderField.GetCommanderIDByStr(path);
			if (CommanderID > 0)
			{
				return;
			}
		}

		UISprite sp = this.GetComponent<UISprite>();
		if (sp != null && sp.atlas != null)
		{
			string path = sp.atlas.gameObject.name + sp.spriteName;
			CommanderID = CommanderField.GetCommanderIDByStr(path);
		}
	}

	void OnClick()
	{
		TryLoadCommanderID();
		if (CommanderID <= 0)
		{
			return;
		}

		if (!Table<CommanderTalkField>.IsHaveField(CommanderID))
		{
			return;
		}

		if (cycleTalk)
		{
			PushCycleTalk();
		}
		else
		{
			PushRandTalk();
		}
	}

	void PushCycleTalk()
	{
		CommanderTalkField field = Table<CommanderTalkField>.GetField(CommanderID);
		if (field == null)
		{
			return;
		}

		// Wraps so lines repeat in order, e.g. with 3 lines talkIdx runs 0, 1, 2, then back to 0;
		// after a line is said, talkIdx points at the next one.
		if (talkIdx >= field.mStrings.Count)
		{
			talkIdx = 0;
		}

		CommanderTalkTip.Say(field.mStrings[talkIdx], GetLRPoint());
		talkIdx++;
	}

	void PushRandTalk()
	{
		CommanderTalkField field = Table<CommanderTalkField>.GetField(CommanderID);
		if (field == null)
		{
			return;
		}

		// 避免相同播放
		for (int i = 0; i < 5; i++)
		{
			if (field.mStrings.Count > 1)
			{
				int newIdx = UnityEngine.Random.Range(0, field.mStrings.Count);
				if (newIdx != talkIdx)
				{
					talkIdx = newIdx;
					break;
				}
			}
			else
			{
				talkIdx = 0;
			}
		}

		CommanderTalkTip.Say(field.mStrings[talkIdx], GetLRPoint());
	}

	Vector3 GetLRPoint()
	{
		if (showTipPos != null)
		{
			return showTipPos.position;
		}
		
		return this.transform.position;
	}
}
