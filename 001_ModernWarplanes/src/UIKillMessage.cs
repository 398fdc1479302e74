/*
 * One kill-feed row. SetKillMessage builds its text with hex colour tags: the weapon appears in
 * red between killer and victim, or, with an empty weapon, the victim appears in blue. Start names
 * each row from a shared counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKillMessage : MonoBehaviour {

	public Text killMessage;
    public static int cnt;

    // Use this for initialization
    void	Start () {

        gameObject.name = cnt.ToString();
        cnt++;
	}


	public void SetKillMessage(string killer, string killed, string weapon)
	{
		string str = string.Empty ;
		if (weapon != string.Empty) {
			str = "[ffffff]" + killer + "[ff0000]" + " [" + weapon + "] " + "[ffffff]" + killed;
		} else {
			str = "[ffffff]" + killer + "[0098ff]" + " "  + killed;
		}
		killMessage.text = str;
    }

}
