/*
 * Empty MonoBehaviour with no fields or methods; adding it to an object adds no behaviour.
 */
using UnityEngine;

public class UnityEdiotrTest : MonoBehaviour
{
}
