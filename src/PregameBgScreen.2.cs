/*
 * A screen that adds nothing to SMScreen.
 */
using UnityEngine;
using I2.Loc;

public class PregameBgScreen : SMScreen {
}
