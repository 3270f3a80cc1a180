/*
 * Shows the player's coin count in two texts, one plain and one prefixed with "x ", on an object
 * that lasts across scene loads and is reached through a static Instance. The Active property
 * switches the object only when the value changes and refreshes both texts when it turns on. The
 * static SetActive switches the GameObject directly and can swap the primary and secondary objects
 * for the cloakroom layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyInfo : MonoBehaviour {

	public static MoneyInfo Instance;
    public Text text;
    public Text altText;
    public GameObject primary;
    public GameObject secondary;
    public Text words;
    public string[] texts;

    /// <summary>
    /// Starts true so that Active = false in Awake really hides the object.
    /// </summary>
    private bool active = true;
	public bool Active
	{
		get
		{
			return active;
		}
		set
		{
			if((active) && (value == false))
			{
				active = false;
				gameObject.SetActive(false);
			}else if((!active) && (value == true))
			{
				gameObject.SetActive(true);
                text.text = GameState.coins.ToString();
                altText.text = "x " + GameState.coins.ToString();

                active = true;
			}

		}
	}

	void Awake()
    {
        DontDestroyOnLoad(gameObject);
		Instance = this;
        text.text = GameState.coins.ToString();
		Active = false;
        // The caption is picked from texts by language index, so texts needs an entry for every
        // LanguageId.
        words.text = texts[GameState.LanguageId];
	}

    public static void upd()
    {
        Instance.text.text = GameState.coins.ToString();
        Instance.altText.text = "x "+GameState.coins.ToString();
    }
    
    /// <summary>
    /// This does not go through Active and leaves its backing field unchanged.
    /// </summary>
    public static void SetActive(bool value, bool cloakroom = false)
    {
        Instance.gameObject.SetActive(value);
        if (cloakroom)
        {
            Instance.primary.SetActive(!value);
            Instance.secondary.SetActive(value);
        }
        if (value)
            upd();
    }
}
