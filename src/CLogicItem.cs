/*
 * Holds a state and two pairs of slot and tile IDs. Clear sets the slots and tile IDs to -1 (free)
 * and the state to -2 (hard).
 */
using UnityEngine;

public class CLogicItem  {
	public int iState;
    public int[] pSlots = new int[2];
    public int[] pTilesID = new int[2];

	private static int HARD_ITEM = -2;
	private static int FREE_ITEM = -1;
	void Start () 
	{
	
	}
	//=========================================================================
	void Update () 
	{
	
	}
	//=========================================================================
	public void Clear()
	{
		pSlots[0] = FREE_ITEM;
        pSlots[1] = FREE_ITEM;
        pTilesID[0] = FREE_ITEM;
        pTilesID[1] = FREE_ITEM;
		iState = HARD_ITEM;
	}
}
