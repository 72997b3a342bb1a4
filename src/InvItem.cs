/*
 * An inventory entry that stores per-player values (library ident, amount, toggle, upgrade level,
 * place) and reads its icon and flags from the item library on every access. A controller for the
 * item is created on first request and then cached.
 */
using UnityEngine;

public class InvItem
{
    public string libIdent;
    public int amount;
    public bool toggledOn;
    public int upgradeLevel;
    public InvItemPlace place;

    protected InvItemController con_cache;

    public Sprite icon
    {
        get
        {
            return getLibIcon();
        }
    }

    public bool is_grouping
    {
        get
        {
            return getLibItem().is_grouping;
        }
    }

    public bool is_trigger
    {
        get
        {
            return getLibItem().is_trigger;
        }
    }

    public bool is_toggledOn
    {
        get
        {
            // True only for trigger items whose toggledOn flag is set. For non-trigger items the
            // flag is ignored.
            return getLibItem().is_trigger && toggledOn;
        }
    }

    public bool is_upgradable
    {
        get
        {
            return getLibItem().is_upgrade;
        }
    }

    public InvItemController con
    {
        get
        {
            return getInvItemController();
        }
    }

    /// <summary>
    /// Not cached: every flag or icon read repeats the library lookup by libIdent.
    /// </summary>
    public LibItem getLibItem()
    {
        return GameControl.control.items_library.getItem(libIdent);
    }

    private Sprite getLibIcon()
    {
        LibItem li = getLibItem();
        return li.icon.TileSprite;
    }

    /// <summary>
    /// If CreateController returns null, nothing is cached, so a later access tries to create it
    /// again.
    /// </summary>
    private InvItemController getInvItemController()
    {
        if (con_cache == null)
        {
            InvItemController newCon = InvItemController.CreateController(this);
            if (newCon != null)
            {
                con_cache = newCon;
            }
        }
        return con_cache;
    }
}
