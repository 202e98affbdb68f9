using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows menus (one at a time, sliding in and out) and popups (one at a time, with a queue) by id.
/// </summary>
public class UIManager : Manager
{
    [System.Serializable]
    public class menuObject
    {
        public string menuID;
        public Menu menu;
    }

    [System.Serializable]
    public class popupObject
    {
        public string popupID;
        public Popup popup;
    }

    public static UIManager Instance { get; private set; }

    public List<menuObject> menus = new List<menuObject>();
    public List<popupObject> popups = new List<popupObject>();
    public float menuTransitionTime = 0.25f;
    // The width the UI art is made for; 1536 is also what the capture assets are made for.
    public float referenceWidth = 1536f;

    public float scaleFactor
    {
        get { return Screen.width / referenceWidth; }
    }

    // Returned while no menu is active, so GetActiveMenu is never null.
    private menuObject noMenu = new menuObject();
    private menuObject activeMenu;
    private popupObject activePopup;
    private List<popupObject> popupQueue = new List<popupObject>();

    public override void Initialize()
    {
        UIManager.Instance = this;
        activeMenu = noMenu;

        for (int i = 0; i < menus.Count; i++)
        {
            menus[i].menu.Initialize();
            menus[i].menu.gameObject.SetActive(false);
        }

        for (int i = 0; i < popups.Count; i++)
        {
            popups[i].popup.Initialize();
            popups[i].popup.gameObject.SetActive(false);
        }
    }

    public override void Tick()
    {
        for (int i = 0; i < menus.Count; i++)
        {
            Menu menu = menus[i].menu;
            if (menu.transitionTimeLeft > 0f)
            {
                menu.transitionTimeLeft -= Time.deltaTime;
                if (menu.transitionTimeLeft <= 0f && menu != activeMenu.menu)
                {
                    menu.gameObject.SetActive(false);
                }
            }
        }

        Menu currentMenu = activeMenu.menu;
        if (currentMenu != null)
        {
            currentMenu.Tick();
        }

        if (activePopup != null)
        {
            activePopup.popup.Tick();
        }
    }

    void LateUpdate()
    {
        if (activePopup != null)
        {
            activePopup.popup.LateTick();
        }
    }

    /// <summary>
    /// Shows the menu registered as id and slides the active one out.
    /// </summary>
    public void PushIn(string id)
    {
        menuObject menuObject = menus.Find(m => m.menuID == id);
        if (menuObject == null)
        {
            Debug.Log("UIManager: no menu registered as " + id);
            return;
        }

        if (activeMenu.menu != null && activeMenu != menuObject)
        {
            PushOut();
        }

        activeMenu = menuObject;
        menuObject.menu.gameObject.SetActive(true);
        menuObject.menu.transitionTimeLeft = menuTransitionTime;
        menuObject.menu.Setup();
    }

    /// <summary>
    /// Slides the active menu out; it hides once menuTransitionTime has passed.
    /// </summary>
    public void PushOut()
    {
        Menu menu = activeMenu.menu;
        activeMenu = noMenu;
        if (menu == null)
        {
            return;
        }

        menu.transitionTimeLeft = menuTransitionTime;
        if (menuTransitionTime <= 0f)
        {
            menu.gameObject.SetActive(false);
        }
    }

    public void PushOutInstant()
    {
        Menu menu = activeMenu.menu;
        activeMenu = noMenu;
        if (menu == null)
        {
            return;
        }

        menu.transitionTimeLeft = 0f;
        menu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the popup registered as id. With queued false it replaces the open popup; with queued
    /// true it waits until the open popup closes.
    /// </summary>
    public void PopIn(string id, bool queued)
    {
        popupObject popupObject = popups.Find(p => p.popupID == id);
        if (popupObject == null)
        {
            Debug.Log("UIManager: no popup registered as " + id);
            return;
        }

        if (queued && activePopup != null)
        {
            if (activePopup != popupObject)
            {
                popupQueue.Add(popupObject);
            }
            return;
        }

        if (activePopup != null && activePopup != popupObject)
        {
            activePopup.popup.gameObject.SetActive(false);
        }

        activePopup = popupObject;
        popupObject.popup.gameObject.SetActive(true);
        popupObject.popup.Setup();
    }

    /// <summary>
    /// Hides the popup and, when it was the open one, shows the next queued popup.
    /// </summary>
    public void PopOut(Popup popup)
    {
        popup.gameObject.SetActive(false);
        if (activePopup == null || activePopup.popup != popup)
        {
            return;
        }

        activePopup = null;
        if (popupQueue.Count > 0)
        {
            popupObject next = popupQueue[0];
            popupQueue.RemoveAt(0);
            PopIn(next.popupID, false);
        }
    }

    public menuObject GetActiveMenu()
    {
        return activeMenu;
    }

    public popupObject GetActivePopup()
    {
        return activePopup;
    }

    public bool IsAnyMenuActive()
    {
        return activeMenu.menu != null;
    }

    public bool IsAnyPopupActive()
    {
        return activePopup != null;
    }

    public bool IsAnyMenuInTransition()
    {
        for (int i = 0; i < menus.Count; i++)
        {
            if (menus[i].menu.transitionTimeLeft > 0f)
            {
                return true;
            }
        }

        return false;
    }
}
