/*
 * Game state whose name comes from mName and that holds a Formation.
 */
using UnityEngine;

public class GameState_Formation : GameState
{
    public string mName = "Formation";
	public Formation mForm;

	public override string GetName()
	{
		return mName;
	}

};
