using UnityEngine;

/*====================================
 * Class: WeapoonPilonProjectile
 *====================================*/

[System.Serializable]
public class WeapoonPilonProjectile {
	/*
	 *		Private parameters
	 */
    private float reloadTimeMax = 0.0f;			//Current reload time max

	/*
	 *		Public parameters
	 */
	[System.NonSerialized]
	public WeaponPilon PilonController = null;	//Link to pilon controller
	public Transform Mesh = null;				//Link to pilon mesh
	private float reloadTime = 0.0f;			//Current reload time
	private bool isLaunched = false;			//TRUE - pilon is uses, FALSE - missile is on pilon

	/*========================================
	 *		Get/set volume
	 */
	protected float ReloadTimeMax
	{
		get
		{
			return reloadTimeMax;
		}
		set 
		{ 
			reloadTimeMax = value; 
			this.reloadTime = reloadTimeMax;
		}
	}
	public bool IsLaunched
	{
		get
		{
			return isLaunched;
		}
		set 
		{ 
			isLaunched = value; 
			if (isLaunched == true )
			{
				reloadTime = Time.time;
			}

            if (PilonController != null && PilonController.Weapon != null) {
                PilonController.Weapon.ProjectilesOnPilons += isLaunched ? -1 : 1;
            }

			if (Mesh != null)
			{
				Mesh.gameObject.SetActive (!isLaunched);
			} else {
				Debug.LogError("No pilon mesh!");
			}
		}
	}
	/*========================================
	 *		Start volume
	 */
	public void Start(WeaponPilon controller, float reloadTime)
    {
        PilonController = controller;
        ReloadTimeMax = reloadTime;
	}

	/*========================================
	 *		Update volume
	 */
	public void Update(bool cantReload = false)
    {
        if (cantReload || !IsLaunched) {
            return;
        }

        if (Time.time - reloadTime > ReloadTimeMax && PilonController.Weapon.ProjectilesOnPilons < PilonController.Weapon._ammo
#if MW_MAIN
            && PilonController.Weapon._ammoBackup > 0
#endif
            ) {
			IsLaunched = false;
        }
    }
};
