/*
 * Same lookup as SceneSingleton; this subclass adds nothing to it.
 */
using UnityEngine;

public class Singleton<T> : SceneSingleton<T> where T : MonoBehaviour
{
}
