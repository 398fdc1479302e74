using UnityEngine;

/// <summary>
/// Holds no state or behavior.
/// </summary>
public class UILoadOutItem : MonoBehaviour {

    // Use this for initialization
    void	Start () 
	{
	}
	
	// Update is called once per frame
	void	Update () 
	{
	}
}
