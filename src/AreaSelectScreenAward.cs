/*
 * Shows an area's award panel, with medals and trophies each as a fraction of totalAwards, such as
 * 3/8 and 1/8.
 */
using UnityEngine;
using TMPro;

public class AreaSelectScreenAward : MonoBehaviour {

    public TextMeshProUGUI _MedalText;
    public TextMeshProUGUI _TrophyText;
    public void ActivateAwards(int medals, int trophies, int totalAwards)
    {
        gameObject.SetActive(true);
        _MedalText.text = medals + "/" + totalAwards;
        _TrophyText.text = trophies + "/" + totalAwards;
    }
}
