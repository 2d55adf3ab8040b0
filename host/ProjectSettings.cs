// The project's settings that the engine reads before the first scene: the names of the project's
// layers and which layers collide in 2D, both as the game's Layers class records them (each layer's
// 2D hit mask holds the layers it collides with).
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class ProjectSettings
    {
        public static void Apply()
        {
            for (int i = 0; i < Layers.LayerValues.Length; i++)
                if (Layers.LayerValues[i] >= 8) PlayerLoop.SetLayerName(Layers.LayerValues[i], Layers.LayerNames[i]);

            foreach (FieldInfo field in typeof(Layers).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                FieldInfo mask = typeof(Layers).GetField(field.Name + "_HIT_MASK_2D");
                if (!field.Name.EndsWith("_LAYER") || mask == null) continue;
                int layer = (int)field.GetValue(null);
                int hits = (int)mask.GetValue(null);
                for (int other = 0; other < 32; other++)
                    Physics2D.IgnoreLayerCollision(layer, other, (hits & (1 << other)) == 0);
            }
        }
    }
}
