/*
 * Consumable that restores repairHP to its vehicle once, at start, and can be used only while the
 * vehicle's GetHealthProc(true) is below 1.
 */
using UnityEngine;

[AddComponentMenu ("Black Bird/Consumable/SRepair")]
public class Cons_Repair : BB_Consumable_Base 
{
	public int repairHP = 200;

	public override void AbilitySetProp	()
	{
		_abType 				= AB_ATTACK;
	}
	public override void AbilityStart	()
	{
		_abVehicle._fireable.Repair(repairHP);

	}
	public override bool ConsumablePreUseCheck(VehShip vehicle)
	{
		if (vehicle._fireable.GetHealthProc(true) < 1)
			return true;
		else return false;
	}
}
