using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Switchers set in the inspector, one per value of the enum the field is listed by (the field's
/// EnumList attribute), so an enum value cast to int is the index.
/// </summary>
[Serializable]
public class ImageSwitcherList
{
    public List<ImageSwitcher> List;

    public ImageSwitcher this[int index]
    {
        get { return List[index]; }
    }
}
