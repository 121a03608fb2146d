/*
 * Screen type that adds no behaviour to SMScreen.
 */
using UnityEngine;

public class LoadingUIBlockerScreen : SMScreen
{
    public LoadingUIBlockerScreen() : base() { }

}
