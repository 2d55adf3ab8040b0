using UnityEngine;
using RalroRo;
/// <summary>
/// Player's Death Type
/// </summary>
public enum DeathType { Water, Fall, Rock, Bird, Fire, Fish, Stop, Boss, Mud, Tar, MakeInvisible, Plant, Lava, Rolling, Gas };
