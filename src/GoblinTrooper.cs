/*
 * Moving enemy adding nothing beyond MovingEnemy.
 */
using UnityEngine;

public class GoblinTrooper : MovingEnemy
{
}
