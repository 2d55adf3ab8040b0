/*
 * Adds no members; all behaviour comes from JumpOnEnemy.
 */
using UnityEngine;

public class PigInDirt : JumpOnEnemy
{
}
