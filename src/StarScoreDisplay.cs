/*
 * Shows a value as a row of star images that bounce into place at game start. Start sizes the row
 * to the parent canvas, creates one Image per star and records each star's resting position.
 * OnGameStart moves each star to a viewport start point and tweens it back with an OutBounce ease.
 * Every frame, Update turns value into Empty, Half or Full states and then into sprites. Level
 * start and reset derive value from the static Grade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarScoreDisplay : LoadableObject {
    public static StarScoreDisplay Instance;
    public enum State {
        Empty = 0,
        Half = 1,
        Full = 2
    }
    public struct Star {
        public State state;
        public GameObject obj;
    }

    public static float Grade = 0;
    /// <summary>
    /// Top of the scale; with step 1 the row has four stars.
    /// </summary>
    public static float maxValue = 4f;

    private Star[] stars;
    private Image[] images;
    private float starHeight, starWidth, width, height;
    private Vector3[] finalPosition;
    private Star star;
    private int starNum;


    public float value = 0;
    public bool useHalf = false;
    /// <summary>
    /// Value per star; with useHalf on, each star covers two steps.
    /// </summary>
    public float step;

    /// <summary>
    /// Gap between neighbouring stars, in canvas units.
    /// </summary>
    private float offset = 3f;

    public Sprite empty, half, full;
    public Vector3[] DefaultTweenPositions;

    public float tweenDuration;

    GameObject canvas;

    DG.Tweening.TweenParams tpar = new TweenParams().SetEase(Ease.OutBounce);

    protected override void Awake() {
        LoadableObjectManager.Add(this);
        Instance = this;
    }

    public  void setValue(float value) {
        // Clamps into 0 to maxValue; with the default maximum, -1 becomes 0 and 5 becomes 4.
        if (value >= 0 && value <= maxValue)
            this.value = value;
        else if (value < 0)
            this.value = 0;
        else
            this.value = maxValue;
    }

    /// <summary>
    /// Turns value into a star count. With step 1 and value 2.5, starCount is 2.5: stars 0 and 1
    /// go Full and star 2 goes Half. The early return on a whole-row count keeps
    /// stars[(int)starCount] from indexing past the end.
    /// </summary>
    private void setStates() {
        float starCount = value / step;
        if (useHalf)
            starCount /= 2;

        for (int i = 0; i < (int)starCount; i++) {
            stars[i].state = State.Full;
        }
        if (starCount == starNum)
            return;



        if (starCount % 1 == 0)
            stars[(int)starCount].state = State.Empty;
        else
            stars[(int)starCount].state = State.Half;

        // Clears every star after the partly filled one.
        if ((int)starCount <= maxValue / step) {
            for (int i = (int)starCount + 1; i < stars.Length; i++) {
                stars[i].state = State.Empty;
            }
        }
    }

    private void setSprites() {
        for (int i = 0; i < stars.Length; i++) {
            switch (stars[i].state) {
                case State.Empty: images[i].sprite = empty; break;
                case State.Half: images[i].sprite = half; break;
                case State.Full: images[i].sprite = full; break;
            }
        }
    }

    public override void OnLevelReset() {
        // Adds a third of Grade to one below the maximum: Grade 0 gives 3 and Grade 3 gives 4.
        value = maxValue - 1 + Grade/3;
    }

    public override void OnGameStart() {
        value = maxValue - 1 + Grade / 3;
        setSprites();
        for (int i = 0; i < starNum; i++) {
            stars[i].obj.transform.position = Camera.main.ViewportToWorldPoint(DefaultTweenPositions[i]);
            stars[i].obj.transform.DOMove(finalPosition[i], tweenDuration).SetAs(tpar);
        }
    }

    void Start() {
        // Star count comes from the scale: maxValue 4 and step 1 give four stars, or two with
        // useHalf.
        if (useHalf)
            starNum = (int)(maxValue / (2 * step));
        else
            starNum = (int)(maxValue / step);

 
        canvas = gameObject.GetComponent<RectTransform>().parent.gameObject;
        float startX;
        RectTransform selfRect = gameObject.GetComponent<RectTransform>();
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();


        width = canvasRect.sizeDelta.x*(selfRect.anchorMax.x - selfRect.anchorMin.x);
        height = canvasRect.sizeDelta.y * (selfRect.anchorMax.y - selfRect.anchorMin.y);

        // Stars share the width left after the gaps; a width of 200 with four stars gives (200 -
        // 9) / 4 = 47.75 each.
        starWidth = (width - (starNum - 1) * offset) / starNum;
        starHeight = height * 0.95f;


        stars = new Star[starNum];
        images = new Image[starNum];
        finalPosition = new Vector3[starNum];

        for (int i = 0; i < starNum; i++) {
            stars[i].obj = new GameObject();
            stars[i].obj.AddComponent<Image>();
            stars[i].obj.name = "Star " + i;
            stars[i].state = State.Empty;
            images[i] = stars[i].obj.GetComponent<Image>();

            RectTransform starRect = stars[i].obj.GetComponent<RectTransform>();
            starRect.SetParent(gameObject.GetComponent<RectTransform>(), false);
            // Stars run left to right from the left edge, shifted by two gaps, each one star width
            // plus one gap further along.
            startX = -width / 2 + starWidth / 2 + offset * 2 + i * (starWidth + offset);
            starRect.localPosition = new Vector3(startX, 0, 0);
            starRect.sizeDelta = new Vector2(starWidth,starHeight);

            // The laid-out position is saved as the tween target before the star moves to its
            // viewport start point.
            finalPosition[i] = starRect.transform.position;
            starRect.transform.position = Camera.main.ViewportToWorldPoint(DefaultTweenPositions[i]);

        }
        setStates();
        setSprites();
        OnGameStart();
    }



    private void Update() {
        // Values above the maximum wrap to 0 instead of clamping, unlike setValue.
        if (value > maxValue)
            value = 0;
        setStates();
        setSprites();
    }
}
