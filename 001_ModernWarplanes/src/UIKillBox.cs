/*
 * Kill feed. AddKillerToBoard creates a message row under the grid, fills it with killer, target
 * and weapon, and keeps it in KillerList, so ClearBoard can destroy every row and empty the list.
 * The static instance is assigned in Start and cannot be reached through instance before then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIKillBox : MonoBehaviour {

	public static UIKillBox instance;
    public GameObject UIKillerPrefab;
    public GameObject UIKillerGrid;

    public GameObject UIScrollBar;
    public List<GameObject> KillerList;
    // Use this for initialization
    void	Start () 
	{
		instance = this; 
	}
	
	// Update is called once per frame
	void	Update () 
	{
	}

    public void AddKillerToBoard(string name,string target,string weapon)
    {
        // Without a grid, no row is made and nothing is added to KillerList.
        if (UIKillerGrid != null)
        {
            GameObject gm = Instantiate(UIKillerPrefab, Vector3.zero, Quaternion.identity);

			gm.transform.parent					= UIKillerGrid.gameObject.transform;
			gm.transform.localPosition	= new Vector3 (0, 0, 0);
			gm.transform.localScale		= new Vector3 (1, 1, 1);

			UIKillMessage uiBoardPlayer = gm.GetComponentSafe <UIKillMessage>();
			uiBoardPlayer.SetKillMessage (name,target,weapon);

			KillerList.Add (gm);
        }
    }


    public void ClearBoard()
    {
        if (KillerList.Count > 0)
        {
            foreach (GameObject kl in KillerList)
            {
                Destroy(kl);
            }
            KillerList.Clear();
        }
    }
}
