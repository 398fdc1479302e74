/*
 * Holds inspector references to a message panel's title and price texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BB_UIMessage : MonoBehaviour
{
    public Text Title;
    public Text Price;

    public bool goldBuy;
}
