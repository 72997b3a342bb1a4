/*
 * Player inventory that maps integer item ids to InvItem entries, with ids issued from
 * autoIncrement starting at 1000, so 0 can mean "none" in return values. Grouping items stack onto
 * the first matching entry, while other items always get a new id. A panel maps cell indexes to
 * item ids. Adds, removals and resets raise OnChange with change type 0 (added or changed) or -1
 * (removed, or a reset with id 0), while loading raises nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInventory
{
    public int capacity;

    private Dictionary<int, InvItem> items;
    private Dictionary<int, int> panel;
    private int autoIncrement = 1000;

    public PlayerInventory()
    {
        items = new Dictionary<int, InvItem>();
        panel = new Dictionary<int, int>();
    }

    public delegate void OnChangeHandler(int itemId, int changeType);
    public event OnChangeHandler OnChange;
    public void AddChange(int itemId, int changeType)
    {
        if (OnChange != null)
            OnChange(itemId, changeType);
    }

    public void Reset()
    {
        autoIncrement = 1000;
        items.Clear();
        panel.Clear();
        AddChange(0, -1);
    }

    /// <summary>
    /// The amount is not checked. While the entry count is below capacity any known item fits, and
    /// at capacity only a grouping item that already has a matching entry can be added. For
    /// example, at 30 of 30 a stackable fuel cell that is already present still fits.
    /// </summary>
    public bool isCanAdd(string libIdent, int amount, InvItemPlace place)
    {
        LibItem li = GameControl.control.items_library.getItem(libIdent);
        if (li == null)
        {
            Debug.Log("Not found libItem with ident = " + libIdent);
            return false;
        }
        if (items.Count < capacity)
        {
            return true;
        }
        else
        {
            int k = FindFirstItemByIdent(libIdent, place);
            // FindFirstItemByIdent returns 0 for "not found", and real ids start at 1000.
            if (k > 0 && li.is_grouping)
            {
                return true;
            }
        }
        return false;
    }

    public int AddItem(string libIdent, int amount, InvItemPlace place)
    {
        if (!isCanAdd(libIdent, amount, place))
        {
            return 0;
        }
        LibItem libi = GameControl.control.items_library.getItem(libIdent);
        if (libi == null)
        {
            Debug.Log("Not found libItem with ident = " + libIdent);
            return 0;
        }
        int k = 0;
        // Non-grouping items skip the search and always create a new entry, even when the same
        // ident is already held.
        if (libi.is_grouping)
        {
            k = FindFirstItemByIdent(libIdent, place);
        }
        if (k > 0)
        {
            items[k].amount += amount;
            AddChange(k, 0);
            return k;
        }
        else
        {
            InvItem it = new InvItem();
            it.libIdent = libIdent;
            it.amount = amount;
            it.place = place;
            // Post-increment: the first item gets 1000 and the next 1001.
            int itemId = autoIncrement++;
            items.Add(itemId, it);
            AddChange(itemId, 0);
            return itemId;
        }
    }

    /// <summary>
    /// A grouping item loses one unit and is removed when it reaches 0. A grouping item already at
    /// 0 gives false, and a non-grouping item is removed outright. Panel cells that held a removed
    /// id keep that id.
    /// </summary>
    public bool DecreaseItemAmount(int itemId)
    {
        InvItem it = getItemData(itemId);
        if (it != null)
        {
            if (it.is_grouping)
            {
                if (it.amount > 0)
                {
                    it.amount--;
                    if (it.amount < 1)
                    {
                        items.Remove(itemId);
                        AddChange(itemId, -1);
                    }
                    else
                    {
                        AddChange(itemId, 0);
                    }
                    return true;
                }
            }
            else
            {
                items.Remove(itemId);
                AddChange(itemId, -1);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it raise no OnChange.
    /// </summary>
    public Dictionary<int, InvItem> getAllItems()
    {
        return items;
    }

    public int FindFirstItemByIdent(string libIdent, InvItemPlace place)
    {
        foreach (int itemId in items.Keys)
        {
            // place is treated as flags: the entry matches if it shares any flag bit with the
            // requested place.
            if (items[itemId].libIdent == libIdent && (items[itemId].place & place) != 0)  // (Flags) binary 2 logic operation
            {
                return itemId;
            }
        }
        return 0;
    }

    public InvItem getItemData(int itemId)
    {
        InvItem it;
        if (items.TryGetValue(itemId, out it))
        {
            return it;
        }
        return null;
    }

    public void setPanel(int[] items)
    {
        panel.Clear();
        // Cells are numbered 0..n-1 in array order, replacing any earlier panel.
        for (int i = 0; i < items.Length; i++)
        {
            panel.Add(i, items[i]);
        }
    }

    public void setPanelItem(int cellId, int itemId)
    {
        panel[cellId] = itemId;
    }

    public List<int> getPanel(int maxItems)
    {
        List<int> l = new List<int>();
        // Reads cells 0..Count-1 by index, so it needs panel keys that run without gaps from 0. A
        // gap makes panel[k] throw KeyNotFoundException.
        for (int k = 0; k < panel.Count; k++)
        {
            if (k >= maxItems)
                break;
            l.Add(panel[k]);
        }
        return l;
    }

    public List<int> getEquipment(int maxItems)
    {
        // A maxItems below 1 means no practical limit (10000).
        maxItems = maxItems < 1 ? 10000 : maxItems;
        List<int> l = new List<int>();
        int j = 0;
        foreach (int itemId in items.Keys)
        {
            if (j >= maxItems)
                break;
            l.Add(itemId);
            j++;
        }
        return l;
    }

    public List<InvItem> getEquipmentByType(LibItem.EquipmentType eqType)
    {
        List<InvItem> l = new List<InvItem>();
        foreach (int itemId in items.Keys)
        {
            InvItem ii = getItemData(itemId);
            if (ii.getLibItem().place_position == eqType) {
                l.Add(ii);
            }            
        }
        return l;
    }

    public List<int> getControllableEquipment(int maxItems)
    {
        maxItems = maxItems < 1 ? 10000 : maxItems;
        List<int> l = new List<int>();
        int j = 0;
        foreach (int itemId in items.Keys)
        {
            if (j >= maxItems)
                break;
            // Only items whose controller reports an action are counted toward maxItems.
            if (items[itemId].con.HasAction())
            {
                l.Add(itemId);
                j++;
            }
        }
        return l;
    }

    // persistent getter (save game) 
    public PDPlayerInventory getPersistent()
    {
        PDPlayerInventory ppi = new PDPlayerInventory();
        ppi.autoIncrement = autoIncrement;
        ppi.capacity = capacity;
        // Each item is copied into a new PDInvItem, so the saved data does not share InvItem
        // objects with the live inventory.
        ppi.items = new Dictionary<int, PDInvItem>();
        foreach (int itemId in items.Keys)
        {
            PDInvItem it = new PDInvItem();
            it.libIdent = items[itemId].libIdent;
            it.amount = items[itemId].amount;
            it.toggledOn = items[itemId].toggledOn;
            it.upgradeLevel = items[itemId].upgradeLevel;
            it.place = items[itemId].place;
            ppi.items.Add(itemId, it);
        }
        ppi.panel = new Dictionary<int, int>();
        foreach (int cellId in panel.Keys)
        {
            ppi.panel.Add(cellId, panel[cellId]);
        }
        return ppi;
    }

    // persistent setter (load game)
    public void setFromPersistent(PDPlayerInventory pd)
    {
        // autoIncrement is restored so ids created after loading continue above the saved ones.
        autoIncrement = pd.autoIncrement;
        capacity = pd.capacity;
        items.Clear();
        foreach (int k in pd.items.Keys)
        {
            InvItem it = new InvItem();
            it.libIdent = pd.items[k].libIdent;
            it.amount = pd.items[k].amount;
            it.toggledOn = pd.items[k].toggledOn;
            it.upgradeLevel = pd.items[k].upgradeLevel;
            it.place = pd.items[k].place;
            items.Add(k, it);
        }
        panel.Clear();
        foreach (int cellId in pd.panel.Keys)
        {
            panel.Add(cellId, pd.panel[cellId]);
        }
    }

}
