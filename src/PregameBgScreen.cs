/*
 * Adds nothing to SMScreen; all of its behaviour is inherited.
 */
using UnityEngine;
using UnityEngine.UI;

public class PregameBgScreen : SMScreen
{
	public PregameBgScreen() : base()
	{

	}
}
