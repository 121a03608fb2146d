using UnityEngine;

/// <summary>
/// Shared visual effects: the grayscale material of locked UI images and floating spinning text.
/// </summary>
public class EffectsManager : Singleton<EffectsManager>
{
    public Material _GrayscaleMaterial;
    /// <summary>A SpinningTextController object (world-space text with its particles).</summary>
    public GameObject _SpinningTextPrefab;

    public static EffectsManager getInstance()
    {
        return Instance;
    }

    /// <param name="arg5">Passed null by its one caller; its meaning is not known and it is unused.</param>
    public SpinningTextController createSpinningTextEffect(Vector3 position, string text, Color color, bool isBonus, object arg5 = null)
    {
        GameObject textObj = Instantiate(_SpinningTextPrefab, position, Quaternion.identity);
        SpinningTextController spinningText = textObj.GetComponent<SpinningTextController>();
        spinningText.setText(text);
        spinningText.setColor(color);
        if (isBonus)
        {
            spinningText.activateBonus();
        }
        return spinningText;
    }
}
