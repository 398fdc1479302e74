/*
 * Fills the kill-camera panel with the killer's name, rank and plane. SetKiller stores the view,
 * which also derives the owning player, then reads the rank from the player's custom properties
 * and the plane from a VehShip component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiKillCamera : MonoBehaviour {
	private PhotonView 	_photonView;
	private PhotonPlayer _player;
	
	public Text 	KillerName;
	public Text KillerRankText;
	public Text KillerPlaneLevel;
	public Text KillerPlane;
	
	public Image 	KillerRank;
	public Image 	KillerShip;


	public PhotonView PhotonView
	{
		get { return _photonView; }
		set
		{
			_photonView = value;
			Player = _photonView != null ? _photonView.owner : null;
		}
	}

	private PhotonPlayer Player
	{
		get { return _player; }
		set { _player = value; }
	}

    private int GetScore(string propertyName)
	{
		var p = Player;
		// Requires a non-null Player; SetKiller calls this only after its null checks. A missing
		// key logs an error and yields rank 0.
		var h = p.CustomProperties;
		
		if (h.ContainsKey(propertyName) == true)
		{
			return (int)h[propertyName];
		}
		
		Debug.LogError("NOT CONTAIN PROPERTY: " + propertyName);
		return 0;
	}
	
	public void SetKiller(PhotonView killerView)
	{
		PhotonView = killerView;
		
		if (Player == null 
		    || PhotonView == null)
		{
			return;
		}
		
		int rank = GetScore(CustomProperties.PLAYER_RANK.ToString());
		Sprite rankSprite = BB_PlayerInfo.instance.GetRankIconSprite(rank);
		
		KillerRank.sprite = rankSprite;
		KillerRank.gameObject.SetActive(rankSprite != null);
		KillerRankText.text = rank.ToString();
		KillerName.text = Player.name;

		VehShip vShip = SafeGetComponent.GetComponentSafe<VehShip>(PhotonView);
        Ship ship = null;
		if (vShip != null)
		{
			ship = vShip._ship;
		}

	    if (ship != null)
	    {
	        KillerShip.sprite = ship._shipIcon;
	        KillerPlane.text = ship._shipDisplayName;
            // Levels below 1 are displayed as 1.
            KillerPlaneLevel.text = Mathf.Clamp(ship.level, 1, float.MaxValue).ToString();
        }

		// Without a ship, all three plane widgets are hidden, so values left from an earlier
		// killer are not shown.
		KillerShip.gameObject.SetActive(ship != null);
		KillerPlane.gameObject.SetActive(ship != null);
		KillerPlaneLevel.gameObject.SetActive(ship != null);
	}
}
