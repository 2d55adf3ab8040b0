/*
 * An Ogre enemy with no members of its own; all of its behaviour is inherited from JumpOnEnemy.
 */
using UnityEngine;

public class Ogre : JumpOnEnemy
{
}
