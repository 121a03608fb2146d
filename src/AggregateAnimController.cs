/*
 * Drives a list of Animators through a shared "AnimStart" bool and toggles GameObjects by index;
 * BeginCeremony starts only the first animator and can be overridden by subclasses.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UtilityFunctions;

public class AggregateAnimController : MonoBehaviour
{
	public List<Animator> _CeremonyAnims;
	public List<GameObject> _Objects;

	public void TriggerAnim(int in_index)
	{
		_CeremonyAnims[in_index].SetBool("AnimStart", true);
	}

	public virtual void BeginCeremony()
	{
		TriggerAnim(0);
	}

	public void ResetAnim(int index)
	{
		_CeremonyAnims[index].SetBool("AnimStart", false);
	}

	public void ResetAnims()
	{
		foreach(var animations in _CeremonyAnims)
		{
			animations.SetBool("AnimStart", false);
		}
	}

	public void FlipObjectEnabled(int in_index)
	{
		// Flips the object's own activeSelf flag, so the toggle ignores whether a parent is
		// active.
		_Objects[in_index].SetActive(!_Objects[in_index].activeSelf);
	}
}
