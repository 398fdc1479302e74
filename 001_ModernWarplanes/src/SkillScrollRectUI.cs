using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both methods are empty, so the component has no behaviour.
/// </summary>
public class SkillScrollRectUI : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
