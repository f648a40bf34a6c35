/*
 * Empty plain class with no members.
 */
using UnityEngine;

public class DynamicFollowTarget
{
}
