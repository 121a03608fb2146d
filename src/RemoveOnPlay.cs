/*
 * Destroys its own game object immediately, as soon as it wakes.
 */
using UnityEngine;

public class RemoveOnPlay : MonoBehaviour
{
    void Awake() {
        DestroyImmediate(gameObject);
    }
}
