/*
 * Holds the scene objects for one shop item and the static per-group registries. ShopManager calls
 * Init on each item, which registers it in the garage or lavka list, loads its saved grade and
 * wires its control. Pressing that control runs EnableElement, which shows this item and hides the
 * others in its group, then tells the manager which index is selected. GetPrice reads the price
 * from the text shown for the current grade.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopElement
{
    public enum Group
    {
        Garage,
        Lavka,
        Potions
    }

    public PushControl control;
    public GameObject name;
    public GameObject value;
    public GameObject[] values;
    public GameObject description;
    public GameObject obj;    

    public Group group;

    /// <summary>
    /// Shared across scene loads; ShopManager.Awake clears the matching list before its items
    /// register again.
    /// </summary>
    public static List<ShopElement> gElements = new List<ShopElement>();
    public static List<ShopElement> lElements = new List<ShopElement>();

    public static List<GameObject> gEnv = new List<GameObject>();
    public static List<GameObject> lEnv = new List<GameObject>();
    

    public int id;

    public int currentGrade;

    ShopManager manager;

    /// <summary>
    /// Potions items join no list and keep their serialized grade.
    /// </summary>
    public void Init(ShopManager sm)
    {
        manager = sm;

        switch(group)
        {
            case Group.Garage:
                gElements.Add(this);
                currentGrade = GameState.GarageGrades[id];
                break;

            case Group.Lavka:
                lElements.Add(this);
                currentGrade = GameState.LavkaGrades[id];
                break;
        }

        // Handlers run in subscription order, so the selection is set before the buy button is
        // refreshed.
        control.OnActivate += () => EnableElement(this);
        control.OnActivate += () => manager.SetBuyButtonTransparency();

        control.Active = true;

        sm.CheckControls();
    }

    public int GetPrice()
    {
        int value;

        // Returns 0 when the grade's text is not a plain integer; currentGrade must be a valid
        // index into values.
        bool success = int.TryParse(values[currentGrade].GetComponent<TextObject>().text, out value);

        if(success)
        {
            return value;
        } else
        {
            return 0;
        }
    }

    public void SetGradeInfo()
    {

        // Icons up to and including the current grade are opaque and the rest are half
        // transparent; grade 1 with four icons gives 1, 1, 0.5, 0.5. The garage item with id 2
        // shows only icon 2.
        if (id != 2 || group == Group.Lavka)
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i].SetActive(i == currentGrade);
                manager.gradeInfo[i].color = SpriteManagement.GetAlphaWhite(i <= currentGrade ? 1f : .5f);
            }
        }
        else
        {
            float alpha;

            for (int i = 0; i < values.Length; i++)
            {
                values[i].SetActive(i == currentGrade);

                alpha = i <= currentGrade ? 1f : .5f;

                if (i != 2) alpha = 0f;

                manager.gradeInfo[i].color = SpriteManagement.GetAlphaWhite(alpha);
            }
        }
    }

    public void SetActive(bool state)
    {
        // Showing any item switches the manager's environment on; hiding never switches it off.
        if(!manager.Active && state)
        {
            manager.Active = state;
        }

        name.SetActive(state);
        value.SetActive(state);

        if(state)
        {
            SetGradeInfo();
        }

        description.SetActive(state);
        obj.SetActive(state);

        // The shown item's control is disabled so it can't be picked again while it is selected.
        control.Active = !state;                
    }

    public static void EnableElement(ShopElement se)
    {
        List<ShopElement> elements;

        switch(se.group)
        {
            case Group.Garage:
            elements = gElements;
            break;

            case Group.Lavka:
            elements = lElements;
            break;

            // For potions nothing is shown or hidden; only CheckControls and the click sound run.
            default:
            elements = new List<ShopElement>();
            Debug.Log("Empty list in shop!");
            break;
        }

        foreach (ShopElement e in elements)
        {
            if(e == se)
            {
                e.SetActive(true);
                for(int i = 0; i < e.manager.elements.Length; i++)
                {
                    if(e.manager.elements[i] == e)
                    {
                        e.manager.SetActiveELement(i);                        
                        // A delayed refresh of the buy button, in addition to the direct one
                        // subscribed in Init.
                        e.manager.Invoke("SetBuyButtonTransparency", .1f);
                    }
                }
            }
            else
            {
                e.SetActive(false);
            }
        }

        // Reapplies the lavka unlock rule after SetActive changed the control states.
        se.manager.CheckControls();       

        MenuSounds.PlaySound(MenuSounds.ClipName.Click);
    }

}
