/*
 * Award badge on one area panel: ActivateAwards shows it and writes medals and trophies over the
 * area's level count, for example 3/8 and 1/8.
 */
using UnityEngine;
using TMPro;

public class AreaSelectScreenAward : MonoBehaviour
{
    public TextMeshProUGUI _MedalText;
    public TextMeshProUGUI _TrophyText;

    public void ActivateAwards(int medals, int trophies, int totalAwards)
    {
        gameObject.SetActive(true);
        _MedalText.text = medals + "/" + totalAwards;
        _TrophyText.text = trophies + "/" + totalAwards;
    }
}
