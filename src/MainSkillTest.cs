/*
 * Declares an empty component that adds no behavior of its own.
 */
using UnityEngine;

public class MainSkillTest : MonoBehaviour
{
}
