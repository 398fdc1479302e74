/*
 * Shows a modal message with a title and text, hiding the other menus while it is open.
 * CloseWindow hides it and restores those menus.
 */
using UnityEngine;
using UnityEngine.UI;

public class BB_MessageLoadout : MonoBehaviour {

	public static BB_MessageLoadout instance;
	public GameObject _messageGO;
	public Text _messageTitle;
	public Text _messageMsg;
	
	void Awake()
	{
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void InitWindow(string msg, string title)
	{
		_messageMsg.text = msg;
		_messageTitle.text = title;
		
		BB_RequestOperator.instance.HideMenus(true);
		
		_messageGO.SetActive (true);
	}
	
	public void CloseWindow()
	{
		_messageGO.SetActive (false);
		BB_RequestOperator.instance.HideMenus(false);
	}
}
