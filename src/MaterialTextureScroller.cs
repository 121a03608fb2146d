/*
 * Scrolls the main texture offset of a shared material each physics step. Each axis resets to 0 on
 * the step its magnitude first reaches 1; for example, y at -0.15 per second resets after about
 * 6.7 seconds.
 */
using UnityEngine;

public class MaterialTextureScroller : MonoBehaviour
{
	public Material _Mat;
	public Vector2 _ScrollSpeed = new Vector2(0.03f, -0.15f);
	private Vector2 _Offset;
	
	//======================================
	private void FixedUpdate()
	{
		Vector2 oldOffset = _Offset;
		_Offset += _ScrollSpeed * Time.deltaTime;		
		if ((Mathf.Abs(oldOffset.x) < 1.0f) && (Mathf.Abs(_Offset.x) >= 1.0f)) { _Offset.x = 0.0f; }
		if ((Mathf.Abs(oldOffset.y) < 1.0f) && (Mathf.Abs(_Offset.y) >= 1.0f)) { _Offset.y = 0.0f; }		
		_Mat.SetTextureOffset("_MainTex", _Offset);
	}
	
}
