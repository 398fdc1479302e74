/*
 * A component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class LoadingMenu : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
