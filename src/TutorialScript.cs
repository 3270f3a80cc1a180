/*
 * Keeps a hidden tutorial sprite alive across scenes; show and hide switch its renderer and both
 * notify the pause script.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {

    public static TutorialScript Instance;
    public bool showTutorial = false;
    SpriteRenderer rend;

    void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        rend = GetComponent<SpriteRenderer>();
        rend.enabled = false;
    }

    public void show() {
        rend.enabled = true;
        PauseScript.Instance.tutorialCall();
    }

    public void hide() {
        rend.enabled = false;
        PauseScript.Instance.tutorialCall();
    }
}
