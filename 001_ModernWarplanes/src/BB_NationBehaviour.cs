/*
 * Maps each NationType to its entry and icon. The map is built from the inspector list at Awake,
 * and GetNation returns null for a type with no entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Nation
{
    public NationType NationType;
    public Sprite NationIco;
}

public class BB_NationBehaviour : MonoBehaviour
{
    public List<Nation> NationList;
    private Dictionary<NationType, Nation> _nationDictionary = new Dictionary<NationType, Nation>();

    private void Awake()
    {
        if(_nationDictionary == null)
        {
            _nationDictionary = new Dictionary<NationType, Nation>();
        }

        _nationDictionary.Clear();

        foreach (var nation in NationList)
        {
            // Dictionary.Add throws if two list entries share a NationType.
            _nationDictionary.Add(nation.NationType, nation);
        }
    }

    public Nation GetNation(NationType nationType)
    {
        Nation tempNation;

        _nationDictionary.TryGetValue(nationType, out tempNation);

        return tempNation;
    }
}
