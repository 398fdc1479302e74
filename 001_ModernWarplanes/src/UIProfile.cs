/*
 * Profile screen filled once in Start from BB_PlayerInfo.instance: name, rank description, both
 * money types, kills, level and progress toward the next rank. ChangeName resets the profile: it
 * clears the nick and registration flags on PhpVersionTest.I, flags BB_PlayerInfo to reset its
 * profile, destroys those singletons and the customizer, then reloads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfile : MonoBehaviour
{
    public MeshRenderer Icon;
    public Text UserName;
    public Text UserRankDesc;
    public Text Expiriences;
    public Text ExpiLeft;
    public Text ExpiRight;
    public GameObject UIScrollBar;
    public Text Money;
    public Text Gold;
    public Text Level;
	public Text Kills;
	public Text needKills;
	public Text Status;

	void Start()
	{
		UserName.text = BB_PlayerInfo.instance.GetName ();
		UserRankDesc.text = BB_PlayerInfo.instance.GetRankDesc (BB_PlayerInfo.instance.GetLevel ()).ToString ();

		ExpiLeft.text = "0";
		// The bar's right end is the gap between this level's requirement and the next; e.g. needs
		// of 100 at level 3 and 160 at level 4 give 60, with the left end fixed at 0.
		ExpiRight.text = (BB_PlayerInfo.instance.GetRankExpirincesNeed (BB_PlayerInfo.instance.GetLevel () + 1) - BB_PlayerInfo.instance.GetRankExpirincesNeed (BB_PlayerInfo.instance.GetLevel ())).ToString ();
		Expiriences.text = BB_PlayerInfo.instance.GetKills ().ToString ();
		

		Money.text = BB_PlayerInfo.instance.GetMoney (BB_PlayerInfo.BB_STANDARTMONEYTYPE).ToString ();
		Gold.text = BB_PlayerInfo.instance.GetMoney (BB_PlayerInfo.BB_GOLDMONEYTYPE).ToString ();


		Kills.text = BB_PlayerInfo.instance.GetKills ().ToString ();
		Level.text = BB_PlayerInfo.instance.GetLevel ().ToString ();

		// Raw kills are subtracted from the next level's requirement, e.g. 160 needed and 130
		// kills shows 30.
		needKills.text = (BB_PlayerInfo.instance.GetRankExpirincesNeed (BB_PlayerInfo.instance.GetLevel () + 1) - BB_PlayerInfo.instance.GetKills ()).ToString ();
		string str = "Newbie";
		// Level 5 and up reads Wolf; below that it stays Newbie.
		if (BB_PlayerInfo.instance.GetLevel () >= 5) 
			str = "Wolf";
		Status.text = str;
	}

	public void ChangeName ()
	{
		Debug.Log ("Change Name()");
		BB_RequestOperator.instance.StartOperator();
	
		PhpVersionTest.I.SetNick (string.Empty);
		PhpVersionTest.I.profile_loaded = false;
		PhpVersionTest.I.profile_isRegistred = false;
		
		BB_PlayerInfo.instance._needToresetProfile = true;

		Destroy (PhpVersionTest.I);
		Destroy (BB_PlayerInfo.instance);
		Destroy (BB_Customizer.instance);
		Application.LoadLevel ("MainMenu");
	}
}
