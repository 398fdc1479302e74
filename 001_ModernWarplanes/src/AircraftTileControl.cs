/*
 * Every 0.25 s a coroutine raycasts straight down up to 20 units and moves the water particle
 * effect to the hit point, showing it only over a Water-tagged collider while the vehicle is
 * alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AircraftTileControl : MonoBehaviour
{

    //Vars
    public VehShip _vehicle;
    public LayerMask _shootrayMask;
    public ParticleSystem WaterTile;
    public bool EnableTile = true;

    int _shootrayDistance = 20;

    void Start()
    {
        StartCoroutine(Tiling());
    }

    IEnumerator Tiling()
    {
        bool showTile = false;

        while (true)
        {
            yield return new WaitForSeconds(0.25f);

            if (EnableTile)
            {
                // A missing vehicle ends the loop for good.
                if (_vehicle == null) { yield break; }

                RaycastHit hit = Probe();

                if (hit.collider != null && hit.collider.gameObject != null)
                {

                    bool isWater = hit.collider.tag == "Water";

                    showTile = isWater && _vehicle.Vehicle_GetDeathStatus() == false;

                    WaterTile.transform.position = hit.point;
                }
                else
                {
                    showTile = false;
                }
            }

            // Also runs while tiling is off, so disabling hides the effect on the next tick.
            WaterTile.gameObject.SetActive(showTile && EnableTile);
        }
    }

    // ********************************************* TOOLS *********************************************
    RaycastHit Probe()
    {
        RaycastHit shoothit;

        if (Physics.Raycast(this.transform.position, -Vector3.up, out shoothit, _shootrayDistance, _shootrayMask))
        {
            Debug.DrawLine(this.transform.position, shoothit.point, Color.cyan);
        }

        // On a miss this is the default hit with a null collider, which Tiling treats as no water.
        return shoothit;
    }

}
