using RalroRo;
using UnityEngine;

public class Medusa : JumpOnEnemy
{
    
}
