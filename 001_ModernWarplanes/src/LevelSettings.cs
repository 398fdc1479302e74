/*
 * Reapplies the cursor lock flag every frame, so changing the flag at runtime takes effect.
 */
using UnityEngine;

public class LevelSettings : MonoBehaviour 
{
    public bool LockCursor = true;
    void Start()
    {

    }

    void Update()
    {
        Screen.lockCursor = LockCursor;
    }
}
