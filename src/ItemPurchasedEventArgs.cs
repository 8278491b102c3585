/*
 * Carries the store item that a purchase event refers to.
 */
using UnityEngine;

public class ItemPurchasedEventArgs
{
    private StoreItemData _item;

    public StoreItemData Item
    {
        get { return _item; }
        set { _item = value; }
    }
}
