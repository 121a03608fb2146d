/*
 * Data-only component with painting toggles, a depth increment and a container name; it has no
 * code.
 */
using UnityEngine;

public class PrefabPainter : MonoBehaviour
{
	public bool _TogglePaintMode;
	public bool _ToggleRandomRotate;
	public bool _ToggleIncrementingZ;
	public bool _UseLastDepth;
	public float _CurrentDepthIncrement;
	public string _ContainerName = "PaintedScenery";
}
