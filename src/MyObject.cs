/*
 * Holds a player's gold and cash, kept as strings and parsed on every read, plus a puzzle list
 * that the setter copies item by item.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyObject {
	private string mGold = "0";
	private string mCash = "0";
	private List<int> mPuzzles;

	public int gold {
		get { return int.Parse(mGold); }
		set { mGold = value.ToString(); }
	}

	public int cash {
		get { return int.Parse(mCash); }
		set { mCash = value.ToString(); }
	} 

	public List<int> puzzles { 
		get { return mPuzzles; }
		set { 
			mPuzzles = new List<int> ();
			// A null value throws here.
			for (int i = 0; i < value.Count; i++) 
			{
				Debug.Log (value[i].ToString()); 
				mPuzzles.Add (value[i]);
			}
		}
	} 	
}
