/*
 * Declares a component with no fields or methods, so it does nothing.
 */
using UnityEngine;

[System.Serializable]
public class PS4TrophyManager : MonoBehaviour
{
}
