using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an icon for each egg left and the nest's temperature bar.
/// </summary>
public class UIIngamePage : MonoBehaviour
{
    public GameObject eggIconPrefab;
    public Transform eggContainer;
    public Transform temperatureFill;

    List<GameObject> eggIcons = new List<GameObject>();

    public void InitializeEggs(int count)
    {
        // Icons of the last match go.
        foreach (var icon in eggIcons)
            Destroy(icon);
        eggIcons.Clear();

        for (int i = 0; i < count; i++)
            eggIcons.Add(Instantiate(eggIconPrefab, eggContainer));
    }

    public void RemoveEgg()
    {
        Destroy(eggIcons[eggIcons.Count - 1]);
        eggIcons.RemoveAt(eggIcons.Count - 1);
    }

    public void SetTemperature(float rate)
    {
        var scale = temperatureFill.localScale;
        scale.x = rate;
        temperatureFill.localScale = scale;
    }
}
