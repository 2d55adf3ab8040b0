/*
 * A Pig enemy that uses the MovingJumpingEnemy jump loop unchanged and adds no members.
 */
using UnityEngine;

public class Pig : MovingJumpingEnemy
{
}
