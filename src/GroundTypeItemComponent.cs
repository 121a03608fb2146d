/*
 * Describes one ground surface: its materials, drag modifiers, slide behaviour and skid colour,
 * plus a method that copies those settings from another instance.
 */
using UnityEngine;

public class GroundTypeItemComponent : MonoBehaviour
{
	public string _GroundTypeID;
	public Material _BaseMaterial;
	public Material _OverlayMaterial;
	public Material _EdgeMaterial;
	public Material _SpecialMaterial;
	public float _GroundEdgeWidth;
	public float _LinearDragMod;
	public float _AngularDragMod;
	public float _SlideIncreasePercentage;
	public float _SlideRecoverTime;
	[Tooltip("-1 to disable skidColor updating")]
	public float _SkidColorRecoverTime;
	public Color _SkidColor;
	/// <summary>
	/// Copies every field except _GroundTypeID and _GroundEdgeWidth, which keep this component's
	/// own values.
	/// </summary>
	public void fromGroundTypeItemComponent( GroundTypeItemComponent gtic)
	{
		_BaseMaterial = gtic._BaseMaterial;
		_OverlayMaterial = gtic._OverlayMaterial;
		_EdgeMaterial = gtic._EdgeMaterial;
		_SpecialMaterial = gtic._SpecialMaterial;

		_LinearDragMod = gtic._LinearDragMod;
		_AngularDragMod = gtic._AngularDragMod;
		_SlideIncreasePercentage = gtic._SlideIncreasePercentage;
		_SlideRecoverTime = gtic._SlideRecoverTime;

		_SkidColor = gtic._SkidColor;
		_SkidColorRecoverTime = gtic._SkidColorRecoverTime;
	}
}
