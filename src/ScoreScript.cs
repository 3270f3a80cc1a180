/*
 * Counts coins and rewards and draws the count as size digit images. Start creates those images
 * from imagePrefab and lays them across this rect. Update redraws them from score every frame by
 * zero-padding its decimal text. addCoin also reports quest and challenge progress and pulses
 * CoinRep, and getValueFinal hands the score over and zeroes it.
 */
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine;

public class ScoreScript : MonoBehaviour
{
    public static ScoreScript Instance;
    public GameObject imagePrefab;
    public Sprite[] numbers;
    public int size;
    public Sprite empty;
    public Image CoinRep;


    private float offset = -5.0f;
    private Image[] images;
    private int score = 0;
    private bool displayFrozen = false;
    private float width;
    private float height;
    private float spriteWidth;
    private float spriteHeight;
    private float deltax;
    private GameObject canvas;
    private string scoretext;

    void calcPos()
    {
        canvas = gameObject.GetComponent<RectTransform>().parent.gameObject;
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        RectTransform canrect = canvas.GetComponent<RectTransform>();
        // Width and height are the parent's sizeDelta scaled by this rect's anchor span, so this
        // rect's own sizeDelta is not counted.
        width = canrect.sizeDelta.x * (rect.anchorMax.x - rect.anchorMin.x);
        height = canrect.sizeDelta.y * (rect.anchorMax.y - rect.anchorMin.y);
        // With offset -5, neighbouring digits overlap by 5, so each digit is wider. Example: width
        // 300 and size 5 give (300 + 20) / 5 = 64.
        spriteWidth = (width - ((size - 1) * offset)) / size;
        spriteHeight = height;
    }

    public void resetScore()
    {
        score = 0;
    }
    
    // Use this for initialization
    void Start()
    {
        images = new Image[size];
        calcPos();
        for (int i = 0; i < size; i++)
        {
            GameObject img = Instantiate(imagePrefab, Vector3.zero, Quaternion.identity);
            RectTransform rimage = img.GetComponent<RectTransform>();
            rimage.SetParent(GetComponent<RectTransform>(), false);
            // Continuing that example, offset * 2 shifts the row 10 to the left: digit 0 sits at
            // -150 + 32 - 10 = -128, and each next digit is 59 further right.
            float x = -width / 2 + spriteWidth / 2 + offset * 2 + i * (spriteWidth + offset);
            rimage.localPosition = new Vector3(x, 0, 0);
            rimage.sizeDelta = new Vector2(spriteWidth, spriteHeight);
            images[i] = img.GetComponent<Image>();
            images[i].sprite = numbers[0];
        }
    }

    void setSprite()
    {
        scoretext = score.ToString();
        // Example: score 42 with size 5 draws 0, 0, 0, 4, 2.
        while(scoretext.Length < size)
        {
            scoretext = "0" + scoretext;
        }
        for (int i = 0; i < size; i++)
        {
            images[i].sprite = numbers[System.Int32.Parse(scoretext.Substring(i, 1))];
        }
    }

    public void addCoin()
    {
        score += 1;

        // Coin quests count only in the Game scene. Challenge runs also feed ChallengeScore.
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
            QuestController.CoinCollected();
        if (GameState.challenge)
            ChallengeScore.AddCoin();

     
        // DOTween scales the coin icon to 1.2 over 0.2 seconds, then back to 1.
        CoinRep.transform.DOScale(1.2f, 0.2f).OnComplete(delegate () {
            CoinRep.transform.DOScale(1f, 0.2f);
        });


    }
	public void AddReward(int reward)
	{
        score += reward;
	}

    public void RestoreValue(int value)
    {
        score = value;
    }
    /// <summary>
    /// Reads and zeroes the score in one step, so a second call returns 0.
    /// </summary>
    public int getValueFinal()
    {
        int fin = score;
        score = 0;
        return fin;
    }
    public int getCurrentValue()
    {
        return score;
    }

    void Update()
    {
        if (displayFrozen) return;
        setSprite();
    }

    void Awake()
    {
        Instance = this;
    }
}
