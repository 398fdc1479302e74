using UnityEngine;
using UnityEngine.UI;

public class SkillPointsUI : MonoBehaviour
{

    public Text SkillPointCountText;

    SkillSystemPointsCollector _pointsCollector;

    // Use this for initialization
    void Start()
    {
        // Looked up once; if none exists, Update throws every frame.
        _pointsCollector = FindObjectOfType <SkillSystemPointsCollector>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame, so the counter tracks point changes without events.
        SkillPointCountText.text = _pointsCollector.SkillPoints.ToString();
    }
}
