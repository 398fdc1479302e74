/*
 * Names seven premium shop kinds, with OTHER as the catch-all.
 */
using UnityDI;

using UnityEngine;
using UnityEngine.UI;

using DraviBex.SharedLogic.Modules;

public enum PremiumShopType
{
    GOLD,
    SILVER,
    PREMIUM,
    PLANES,
    WEAPONS,
    MATERIALS,
    OTHER
}
