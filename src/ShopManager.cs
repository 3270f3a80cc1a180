/*
 * Runs one shop screen, garage or lavka: it registers its items, tracks the selected one and
 * drives the buy button. Awake clears the group's static registries, initialises each ShopElement
 * and wires the buy controls. Pressing an item sets activeElement through SetActiveELement and
 * calls SetBuyButtonTransparency. buy spends the selected item's price, raises its grade and
 * refreshes the button. Lavka items unlock in ids order as BonusInterface.Grade rises.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public ShopElement[] elements;
    public ShopElement.Group group;
    public GameObject[] environment;
    public SpriteRenderer[] gradeInfo;
    public GameObject[] buyButtons;
    public GameObject[] locks;

    public PushControl altBuy;

    public static bool ReturnToMap = false;
    public static int WorldIndex = 0;

    public static bool fromGame = false;

    /// <summary>
    /// Unlock order for lavka items: with BonusInterface.Grade g, the items named by the first g
    /// entries are selectable, so g = 2 enables elements 3 and 2.
    /// </summary>
    static int[] ids = new int[]
    {
            3, 2, 0, 1
    };

    public int buyId;

    static float timeout = 1f;

    /// <summary>
    /// Index of the selected item; -1 until one is picked, and buy ignores presses until then.
    /// </summary>
    int activeElement = -1;

    bool active;
    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            foreach (GameObject g in environment)
            {
                g.SetActive(value);
            }

            active = value;
        }
    }

    void Awake()
    {
        System.Collections.Generic.List<GameObject> ShopEnviroment;

        // Clearing must come before Init, or the lists would keep items from an earlier load of
        // the shop.
        switch(group)
        {
            case ShopElement.Group.Lavka:
            ShopElement.lElements.Clear();
            ShopElement.lEnv.Clear();
            AnalyticsManager.Instance.ShopVisited();
            ShopEnviroment = ShopElement.lEnv;
            break;

            case ShopElement.Group.Garage:
            ShopElement.gElements.Clear();
            ShopElement.gEnv.Clear();
            AnalyticsManager.Instance.GarageVisited();
            ShopEnviroment = ShopElement.gEnv;
            break;

            default:
            ShopEnviroment = new System.Collections.Generic.List<GameObject>();
            break;

        }

        foreach (ShopElement se in elements)
            se.Init(this);

        foreach (GameObject e in environment)
            ShopEnviroment.Add(e);

        buyButtons[0].GetComponent<PushControl>().OnActivate += () => buy();
        altBuy.OnActivate += () => buy();

        CheckControls();
    }

    void OnEnable()
    {
        // A lavka lock shows for each index at or above BonusInterface.Grade; CheckControls then
        // decides which controls respond.
        if(group == ShopElement.Group.Lavka)
        {
            for(int i = 0; i < locks.Length; i++)
            {
                elements[i].control.Active = i >= BonusInterface.Grade;
                locks[i].SetActive(i >= BonusInterface.Grade);
            }

            CheckControls();
        }

        // Runs only once an item has been selected, since the coroutine indexes elements by
        // activeElement.
        if(activeElement >= 0)
        {
            StartCoroutine("KeepCorrectAlpha");
        }        
    }

    /// <summary>
    /// For one second (timeout), each frame pulls down any grade icon more opaque than the selected
    /// item's grade allows; less opaque icons are left alone.
    /// </summary>
    IEnumerator KeepCorrectAlpha()
    {
        float t = timeout;

        while (t > 0f)
        {
            for (int i = 0; i < elements[activeElement].values.Length; i++)
            {
                float alpha = i <= elements[activeElement].currentGrade ? 1f : .5f;

                if (gradeInfo[i].color.a > alpha)
                {
                    gradeInfo[i].color = SpriteManagement.GetAlphaWhite(i <= elements[activeElement].currentGrade ? 1f : .5f);
                }
            }

            t -= Time.deltaTime;
            yield return null;
        }

        yield return null;
    }

    public void SetActiveELement(int value)
    {
        activeElement = value;
    }

    /// <summary>
    /// Garage items are never locked. Needs at least four elements; Grade 1 enables element 3 only
    /// and disables 2, 0 and 1.
    /// </summary>
    public void CheckControls()
    {
        if (group == ShopElement.Group.Garage)
            return;

        for(int i = 0; i < ids.Length; i++)
        {
            elements[ids[i]].control.Active = i < BonusInterface.Grade;
        }

    }

    /// <summary>
    /// Sets the alpha of every sprite under the main buy button and lets it respond only at full
    /// opacity, so 0.5 shows it greyed and disabled.
    /// </summary>
    void transparent(float value)
    {
        Color color;

        foreach (SpriteRenderer r in buyButtons[0].GetComponentsInChildren<SpriteRenderer>())
        {
            color = r.color;
            color.a = value;

            r.color = color;

        }

        buyButtons[0].GetComponent<BaseControl>().Active = value >= 1f;
    }

    /// <summary>
    /// Button 0 buys; button 1 replaces it once the item is maxed; altBuy follows button 0.
    /// </summary>
    void SetBuyButtonActive(bool available)
    {
        buyButtons[0].SetActive(available);
        buyButtons[1].SetActive(!available);

        altBuy.Active = available;
    }

    /// <summary>
    /// Needs activeElement set. Below grade 3 the button is opaque when the price fits the coins
    /// and half transparent otherwise; at 3 it is swapped out. Lavka reads the grade from
    /// BonusInterface at the same index as the shop item.
    /// </summary>
    public void SetBuyButtonTransparency()
    {
        switch(group)
        {
            case ShopElement.Group.Lavka:
            if (BonusInterface.Instance.elements[activeElement].Grade < 3)
            {
                if (elements[activeElement].GetPrice() <= GameState.coins)
                    transparent(1f);

                else
                    transparent(.5f);
            }

            SetBuyButtonActive(BonusInterface.Instance.elements[activeElement].Grade < 3);       
           
            break;

            case ShopElement.Group.Garage:

            // The garage index picks which grade is checked: 0 MHControlScript.Brutan, 1
            // WeaponScript, 2 StarScoreDisplay, 3 ParachuteManScript.
            switch(activeElement)
            {
                case 0:
                    if (MHControlScript.Brutan < 3)
                    {
                        if (elements[activeElement].GetPrice() > GameState.coins)
                            transparent(.5f);

                        else
                            transparent(1f);
                    }

                    SetBuyButtonActive(MHControlScript.Brutan < 3);

                break;

                case 1:
                    if (WeaponScript.Grade < 3)
                    {
                        if (elements[activeElement].GetPrice() > GameState.coins)
                            transparent(.5f);

                        else
                            transparent(1f);
                    }

               SetBuyButtonActive(WeaponScript.Grade < 3);


               
                break;

                case 2:
                    if (StarScoreDisplay.Grade < 3f)
                    {
                        if (elements[activeElement].GetPrice() > GameState.coins)
                            transparent(.5f);

                        else
                            transparent(1f);
                    }

                  SetBuyButtonActive(StarScoreDisplay.Grade < 3f);

                    break;

                case 3:
                    if (ParachuteManScript.Grade < 3)
                    {
                        if (elements[activeElement].GetPrice() > GameState.coins)
                            transparent(.5f);

                        else
                            transparent(1f);
                    }

                SetBuyButtonActive(ParachuteManScript.Grade < 3);
                    break;
            }

            break;
        }
    }

    public void buy()
    {
        bool playsound = false;

        if(activeElement != -1)
        {
            int price = elements[activeElement].GetPrice();
            // The upgrade branch runs only when SpendCoins reports success.
            if(GameState.SpendCoins(price))
            {
                switch(group)
                {
                    case ShopElement.Group.Lavka:
                    // Each upgrade keeps three values in step: the live system grade, the saved
                    // grade in GameState and the item's currentGrade used for display and price
                    // lookup.
                    if (BonusInterface.Instance.elements[activeElement].Grade < 3)
                    {
                                playsound = true;
                        BonusInterface.Instance.elements[activeElement].Grade++;
                        GameState.LavkaGrades[activeElement]++;
                        elements[activeElement].currentGrade += 1;
                        elements[activeElement].SetActive(true);                            
                    }
                    break;

                    case ShopElement.Group.Garage:
                    switch(activeElement)
                    {
                        case 0:
                                    if(MHControlScript.Brutan < 3)
                                    {
                                        playsound = true;
                                        MHControlScript.Brutan++;
                                        GameState.GarageGrades[activeElement]++;
                                        elements[activeElement].currentGrade += 1;
                                    elements[activeElement].SetActive(true);
                                    }
                        break;

                                case 1:
                                    if(WeaponScript.Grade < 3)
                                    {
                                        playsound = true;
                                        WeaponScript.Grade++;
                                        GameState.GarageGrades[activeElement]++;
                                        elements[activeElement].currentGrade += 1;
                                    elements[activeElement].SetActive(true);
                                    }
                        break;

                                case 2:
                                    if (StarScoreDisplay.Grade < 3f)
                                    {
                                        playsound = true;
                                        // This item rises by 3 in one purchase, so a single buy
                                        // takes it from 0 to the maximum.
                                        StarScoreDisplay.Grade += 3f;
                                        GameState.GarageGrades[activeElement] += 3;
                                        elements[activeElement].currentGrade += 3;
                                        elements[activeElement].SetActive(true);
                                    }
                        break;

                                case 3:
                                    if(ParachuteManScript.Grade < 3)
                                    {
                                        playsound = true;
                                        ParachuteManScript.Grade++;
                                        GameState.GarageGrades[activeElement]++;
                                        elements[activeElement].currentGrade += 1;
                                    elements[activeElement].SetActive(true);
                                    }
                        break;

                    }

                    break;
                }                

                    // Refreshes the button for the new grade and coin total.
                    SetBuyButtonTransparency();

                    // Sound and analytics run only when a grade actually changed; analytics gets
                    // the price, group, item name and new grade.
                    if(playsound)
                    {
                        MenuSounds.PlaySound(MenuSounds.ClipName.Buy);
                        Debug.Log(elements[activeElement].name.name);
                        AnalyticsManager.Instance.PurchaseEvent(price,
                                                                group,
                                                                elements[activeElement].name.name,
                                                                elements[activeElement].currentGrade);
                    }
            }

            // Saves whenever an item is selected, even when the purchase failed.
            GameState.save();
        }
    }
}
