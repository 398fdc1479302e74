/*
 * Concrete subclass that adds nothing to the base fade and flicker.
 */
using UnityEngine;

public class GUIText_Text : GUIText_Base
{

    public GUIText_Text()
    {
    }
} // end class
