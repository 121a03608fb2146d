/*
 * Toggles an Image between on and off sprites; Awake applies the serialized _Enabled value so the
 * initial look matches the inspector setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILight : MonoBehaviour
{
	public Sprite _LightOffSprite;
	public Sprite _LightOnSprite;

	private Image _Image;

	[SerializeField]
	private bool _Enabled;
	private void Awake()
	{
		_Image = GetComponent<Image>();
		setEnabled(_Enabled);
	}

	public void setEnabled(bool enabled)
	{
		if (enabled)
		{
			_Image.sprite = _LightOnSprite;
		}
		else
		{
			_Image.sprite = _LightOffSprite;
		}

		_Enabled = enabled;
	}

	public bool getEnabled()
	{		
		return _Enabled;
	}
}
