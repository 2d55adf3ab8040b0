/*
 * Shows one heart per slot in Equipment.LifeSlots and lights the first hearts by count; for
 * example, Count 2 turns on hearts 0 and 1.
 */
using UnityEngine.UI;

public class HearthsGUI : RalroRoSingleton<HearthsGUI>
{
    public float Max
    {
        set
        {
            for (int i = 0; i < Lives.Length; i++)
            {
                Lives[i].gameObject.SetActive(Equipment.LifeSlots > i);
            }
        }
    }

    public float Count
    {
        set
        {
            Max = Equipment.LifeSlots;

            for (int i = 0; i < Lives.Length; i++)
            {
                Lives[i].IsOn = value > i;
            }
        }
    }

    public ImageSwitcher[] Lives;
}
