
/*
 * Uses the base special store view unchanged, with no timer or other additions.
 */
using UnityDI;

using UnityEngine;
using UnityEngine.UI;

using DraviBex.SharedLogicClient;

namespace SpecialStore
{
    public class RaidSpecialStoreView : SpecialStoreView
    {
    }
}
