/*
 * When enabled in the Navigate or Home state, this picks a random row from the RandTipsField table
 * and shows its tip on this object's UILabel. Only rows whose mLevel the player has reached can be
 * picked, and each is weighted by its mRand.
 */
using UnityEngine;

public class WaitupTips : MonoBehaviour 
{
	
	public string[] tipTextAry;
	
    int[] randValues = new int[1000];
	void OnEnable()
	{
		string curStateName = GameState.Current.GetName();
		if (curStateName == "Navigate" || curStateName == "Home")
		{
			RandTipsField field = null;
			int count = Table<RandTipsField>.GetCount();
			int randValueIndex = 0;
			for (int i = 0;i < count;i++)
			{
				field = Table<RandTipsField>.GetField(i);
				if(Player.PlayerBase.muLevel < field.mLevel)
					continue;
				// Row i is written mRand times, so a uniform pick is weighted: rows with weights 2
				// and 3 are chosen 2/5 and 3/5 of the time. The total weight must fit in the 1000
				// slots of randValues.
				for (int j = 0; j < field.mRand; j++)
				{
					randValues[randValueIndex] = i;
					randValueIndex ++;
				}
			}

            int randIndex = Random.Range(0, randValueIndex);
            field = Table<RandTipsField>.GetField(randValues[randIndex]);
            gameObject.GetComponent<UILabel>().text = field.mTips;
		}
	}
}
