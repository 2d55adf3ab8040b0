/*
 * Declares a type that adds nothing to TileMapPoolBehaviourBase.
 */
using UnityEngine;

namespace RalroRo
{
    public class ExternalColliders : TileMapPoolBehaviourBase
    {
    }
}
