using Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The row of socket icons on an item card: one image per socket of the item, showing the
/// enchantment crafted into it or the empty-socket sprite. An owned item shows its own sockets and
/// enchantments; an item not yet owned shows the empty sockets of its first level.
/// </summary>
public class EnchantsGroup : HorizontalPrefabGroupBase<Image>
{
    public Sprite EmptySocket;

    public void Set(PurchasedItem pItem, Item item)
    {
        if (pItem != null && pItem.Item != null)
        {
            int sockets = pItem.SocketCount;
            Capacity = sockets;
            for (int i = 0; i < sockets; i++)
            {
                this[i].sprite = i < pItem.EnchantsID.Count ? pItem.EnchantsID[i].Item.Sprite : EmptySocket;
            }
        }
        else if (item != null && item.LevelCount > 0)
        {
            int sockets = item.GetLevel(0).Socket;
            Capacity = sockets;
            for (int i = 0; i < sockets; i++)
            {
                this[i].sprite = EmptySocket;
            }
        }
        else
        {
            Capacity = 0;
        }
    }
}
