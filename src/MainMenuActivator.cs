/*
 * Forwards Transition to the menu so it shows its static menu.
 */
using UnityEngine;

public class MainMenuActivator : MonoBehaviour {

    public void Transition()
    {
        NewMenuScript.Instance.showStaticMenu();
    }
}
