/*
 * Nick registration form. Registration reads the InputField, hides all failure notes, rejects
 * names containing any character from systemSymbols, asks PhpVersionTest.I to look the nick up,
 * and starts CheckInBase. CheckInBase shows the loading window and polls FindResponce until it is
 * non-empty. The answer founded reopens the form with the duplicate note; any other answer keeps
 * loading and registers the nick.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIRegistration : MonoBehaviour
{
	public GameObject RegWin;
	public GameObject LoadingWin;
	public GameObject Input;

	public GameObject FailLen;
	public GameObject FailWords;
	public GameObject FailNoName;
	public GameObject FailIdenty;

	public string Name;
	private string startText = "[Your Name]";
	private string systemSymbols = "!@#$%^&*()~_+/';,[]?<>{}|~ ";

	public int nMax = 2;
	// Use this for initialization
	void Start()
	{
		StateWindow(true, false);
	}

    public void Registration()
    {
		// The nick typed is looked up first; SetNick registers it when it is free.
		Name = Input.GetComponentSafe<InputField>().text;
        StateWindow(true, false);
		FailWords.SetActive (false);
		FailIdenty.SetActive (false);
		FailNoName.SetActive (false);
		FailLen.SetActive (false);
		if (!CheckName(Name))
		{
			FailWords.SetActive(true);
			return;
		}

		Debug.Log ("registraction");
        PhpVersionTest.I.FindPlayer(Name);
        StartCoroutine("CheckInBase");
    }

    public IEnumerator CheckInBase()
    {
        StateWindow(false,true);
        // This waits one frame per pass with no timeout, so the loading window stays up until a
        // non-empty answer arrives.
        while(PhpVersionTest.I.FindResponce == string.Empty) 
        {
            yield return 0;
        }
        if (PhpVersionTest.I.FindResponce == "founded")
        {
            StateWindow(true, false);
            FailIdenty.SetActive(true);
			Debug.Log ("founded return");
        }
        else
        {
            StateWindow(false, true);
            Debug.Log("register him");
            PhpVersionTest.I.SetNick(Name);
        }
        StopCoroutine("CheckInBase");
    }

	private bool CheckName(string name)
	{
		// Only the trimmed name is checked, so outer spaces pass even though space is in the set:
		// ' Ace ' passes and 'A ce' fails. An empty name also passes here.
		string trimmed = name.Trim();
		for (int i = 0; i < trimmed.Length; i++)
			if (!CheckSymbol(trimmed[i].ToString()))
				return false;
		return true;
	}
	private bool CheckSymbol(string s)
	{
		for (int i = 0; i < systemSymbols.Length; i++)
			if (systemSymbols[i].ToString() == s)
				return false;
		return true;
	}

	private void StateWindow(bool RegWins, bool loading)
	{
		LoadingWin.SetActive (loading);
		RegWin.SetActive(RegWins);
	}
}
