/*
 * Empty MonoBehaviour with no fields and no code of its own.
 */
using UnityEngine;

public class PrefabCheckExcluder : MonoBehaviour
{
}
