/*
 * One scoreboard row. Its setters write values into the Text fields, and the moderator and VIP
 * setters also append an ADMIN or VIP tag and recolour the name red or yellow. SetKD shows the
 * ratio with one decimal behind a hex colour tag, and SetSortName appends a number derived from
 * the shared static cnt to the GameObject's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatchPlayerLead : MonoBehaviour
{
    public Text _name;
    public Text _frags;
    public Text _deaths;
    public Text _ping;
    public Text _level;
    public Text _KD;
    public GameObject _mePlayer;
    public bool _isModerator;
    public bool _isVIP;
    public MeshRenderer RankIco;

    public static int cnt;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetName(string name)
    {
		_name.text = name;
    }

    public void SetFrags(int frags)
    {
        _frags.text = frags.ToString();
    }
    public void SetLevel(int level)
    {
        _level.text = level.ToString();
    }
    public void SetPing(int ping)
    {
        _ping.text = ping.ToString();
    }
	public void SetKD(float kd)
	{
		// Green is used for 0 or at least 1 and red for anything between: 0.5 is red, while 0 and
		// 1.5 are green.
		if (kd == 0 || kd >= 1)
		{
		_KD.text = "[00ff00]"+ kd.ToString ("F1");
		}
		else
		{
		_KD.text = "[ff0000]"+ kd.ToString ("F1");
		}
	}
	public void SetDeaths(int deaths)
	{
		_deaths.text = deaths.ToString();
	}
    public void SetRankIco(Material ico)
    {
        RankIco.material = ico;
    }

    public void SetMe(bool isMe)
    {
        _mePlayer.SetActive(isMe);
    }

    public void SetModerator(bool isMe)
    {
        if (isMe)
        {
            _isModerator = true;
            _name.text += " [ADMIN]";
            _name.color = new Color(1f, 0f, 0f);
        }
    }
    public void SetVIP(bool isMe)
    {
        if (isMe)
        {
            _isVIP = true;
            _name.text += " [VIP]";
            _name.color = new Color(1f, 1f, 0f);
        }
    }

    public void SetSortName(int sort)
    {
        // This appends rather than replaces, so each call adds another suffix; with cnt 10 and
        // sort 3 the suffix is 7.
        gameObject.name += (cnt - sort).ToString();
    }

    void OnDestroy()
    {
    }
}
