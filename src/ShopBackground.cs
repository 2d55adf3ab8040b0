using UnityEngine;

/// <summary>
/// The shop scene's backdrop: of its field backgrounds (one per FieldTypes value, in the enum's
/// order) only the one of the field the player came from is shown. The screens that open the shop
/// set FieldType before loading it.
/// </summary>
public class ShopBackground : MonoBehaviour
{
    public static FieldTypes FieldType;

    public GameObject[] Backgrounds;

    public void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        for (int i = 0; i < Backgrounds.Length; i++)
        {
            if (Backgrounds[i] != null)
            {
                Backgrounds[i].SetActive(i == (int)FieldType);
            }
        }
    }
}
