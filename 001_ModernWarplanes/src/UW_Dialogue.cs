using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The radio voice lines, by their localization ids; a line said stays in the stack, so it is
/// not said twice.
/// </summary>
public static class UW_Dialogue
{
    private static readonly List<string> _stack = new List<string>();

    public static bool HaveInStack(string id)
    {
        return _stack.Contains(id);
    }

    /// <summary>Says the line; an urgent one goes to the top of the stack.</summary>
    public static void Dialogue(string id, bool urgent = false)
    {
        _stack.Insert(urgent ? 0 : _stack.Count, id);
        Debug.Log("Dialogue: " + I2.Loc.ScriptLocalization.Get(id));
    }
}
