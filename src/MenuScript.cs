/*
 * Drives the pre-game notebook menu where the player picks pages before play. When it is enabled
 * in the game scene it resets its slots. If any pieces are unlocked, it first plays an intro in
 * which those pieces fly from random off-screen spots back to their recorded places. After that,
 * touches on opened pages toggle them into or out of the place slots with alpha fades. startShrink
 * tops the choice up to two and waits for the fades, then shrinks the menu while moving MH toward
 * its game position, and ends by showing the tutorial or starting the game. OnGameStart hands the
 * chosen indices to the spawner.
 */
using UnityEngine;

public class MenuScript : LoadableObject {
    public static MenuScript Instance;

    public GameObject notebook;
    public GameObject[] colliderObjects;
    public GameObject[] pages;
    public Sprite[] masks;

    public GameObject[] places;
    public GameObject edge;

    public GameObject[] pieces;

    public int minCount;
    public int maxCount;
    public int opened;
    public int unlocked;

    private Color temp;

    private int[] fade; // -1 is vanishing, 0 is nothing, 1 is appearance
    /// <summary>
    /// Per place slot, the page id shown there, or -1 when the slot is free.
    /// </summary>
    private int[] indices;

    private bool shrink;
    private bool change;

    private bool intro = true;
    private bool checkTutorial;
    
    private bool inited;
    private Vector3 bossPieceMovingDirection;
    /// <summary>
    /// One flag per unlocked piece, set when that piece has landed.
    /// </summary>
    private bool[] bossPiecesReady;
    private bool piecePositionsSet;

    private Transform mh;
    private Vector3 start;
    private Vector3 end;

    /// <summary>
    /// First free slot, or indices.Length when all slots are taken.
    /// </summary>
    private int curUp;
    private Vector3[] startPos;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Records the pieces' designed local positions only on the first call, so the random start
    /// positions from Init never replace the landing targets.
    /// </summary>
    void setPiecesPositions()
    {
        if (piecePositionsSet)
        {
            return;
        }
        startPos = new Vector3[pieces.Length];
        for (int i = 0; i < pieces.Length; i++)
        {
            startPos[i] = pieces[i].transform.localPosition;
        }
        piecePositionsSet = true;
    }

    public override void OnInit()
    {
        gameObject.SetActive(false);
    }

	/// <summary>
	/// Acts only in the game scene: it clears every slot's alpha, restores full scale, and skips
	/// the intro when no pieces are unlocked.
	/// </summary>
	void OnEnable() 
    {
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
        {
            Init();
            foreach (GameObject place in places)
            {
                temp = place.GetComponent<SpriteRenderer>().color;
                temp.a = 0.0f;
                place.GetComponent<SpriteRenderer>().color = temp;
            }
            transform.localScale = Vector3.one;

            setCur();
            intro = unlocked > 0;
        }
	}

    /// <summary>
    /// Sizes the slot arrays to places, shows the first opened pages with their colliders and hides
    /// the rest, and scatters the first unlocked pieces to x 6..7, y -1..2. opened must not exceed
    /// pages or colliderObjects, and unlocked must not exceed pieces.
    /// </summary>
    public void Init()
    {
        fade = new int[places.Length];
        indices = new int[places.Length];
        setPiecesPositions();
        bossPiecesReady = new bool[unlocked];
        for (int i = 0; i < places.Length; i++)
        {
            fade[i] = 0;
            indices[i] = -1;
        }
        for (int i = 0; i < opened; i++)
        {
            pages[i].SetActive(true);
            colliderObjects[i].SetActive(true);
        }
        for (int i = opened; i < pages.Length; i++)
        {
            pages[i].SetActive(false);
            colliderObjects[i].SetActive(false);
        }
        for (int i = 0; i < unlocked; i++)
        {
            pieces[i].transform.localPosition = new Vector3(Random.Range(6.0f, 7.0f), Random.Range(-1.0f, 2.0f), 0);
            
            pieces[i].SetActive(true);
            bossPiecesReady[i] = false;
        }
        for (int i = unlocked; i < pieces.Length; i++)
        {
            pieces[i].SetActive(false);
        }
        inited = true;
    }

    /// <summary>
    /// Returns the slot holding page id, or -1 when no slot holds it.
    /// </summary>
    private int isShown(int id)
    {
        for (int i = 0; i < indices.Length; i++)
        {
            if (indices[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    private void setCur()
    {
        for (int i = 0; i < indices.Length; i++)
        {
            if (indices[i] == -1)
            {
                curUp = i;
                return;
            }
        }
        // With every slot taken, curUp points past the last slot, so detectTouched adds nothing as
        // long as maxCount is not above the slot count.
        curUp = indices.Length;
    }
    

    /// <summary>
    /// For each finished touch, a raycast hit on an opened page's collider toggles that page. An
    /// unshown page fills the first free slot with its mask and fades in, if curUp is below
    /// maxCount. A shown page fades out and its slot is freed for the next pick.
    /// </summary>
    private void detectTouched()
    {
        int found;

        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Ended)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(touch.position);

                if (Physics.Raycast(ray, out hit))
                {
                    for (int i = 0; i < opened; i++)
                    {
                        if (hit.transform.gameObject.Equals(colliderObjects[i]))
                        {
                            found = isShown(i);
                            if (found == -1)
                            {
                                if (curUp < maxCount)
                                {
                                    fade[curUp] = 1;
                                    places[curUp].GetComponent<SpriteRenderer>().sprite = masks[i];
                                    indices[curUp] = i;
                                    setCur();
                                }
                            }
                            else
                            {
                                fade[found] = -1;
                                indices[found] = -1;
                                setCur();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Captures MH's current position and its game position in world space at z -0.5, for the move
    /// during the shrink.
    /// </summary>
    private void setMHvalues()
    {
        mh = MHControlScript.Instance.gameObject.transform;
        start = mh.position;
        end = Camera.main.ViewportToWorldPoint(MHControlScript.Instance.gamePos);
        end.z = -0.5f;
    }

    /// <summary>
    /// Hands the chosen page indices, including -1 for free slots, to the spawner before the pools
    /// are built.
    /// </summary>
    public override void OnGameStart()
    {
        SpawnerScript.Instance.setUnitsInGame(indices);
        SpawnerScript.Instance.InitAllPools();
        gameObject.SetActive(false);
    }

    private bool indicesContains(int value)
    {
        foreach (int id in indices)
        {
            if (id == value)
            {
                return true;
            }
        }
        return false;
    }

    public Vector3 getBossPiecePosition(int index)
    {
        return startPos[index];
    }

    public override void OnLevelLoad(int level)
    {
        if (level == (int)LoadableObjectManager.SceneType.Game)
        {
            gameObject.SetActive(true);
        }
    }

    public void startShrink()
    {
        // Fewer than two choices are topped up with the highest opened pages not already chosen,
        // as far as there are opened pages.
        // Example: with opened = 5 and page 4 chosen, the free slot tries 4, finds it taken, and
        // takes 3.
        int found = 0;
        int realSprite = 0;
        for (int j = 0; j < indices.Length; j++)
        {
            if (indices[j] != -1)
            {
                found++;
            }
        }
        if (found >= 2 || found >= opened)
        {
            // Setting shrink only arms it; Update waits for all fades to finish before the
            // scale-down starts.
            shrink = true;
            setMHvalues();
        }
        else
        {
            int target;
            for (int i = 0; i < indices.Length; i++)
            {
                if (indices[i] == -1)
                {
                    target = opened - realSprite - 1;
                    while (indicesContains(target))
                    {
                        target--;
                    }
                    indices[i] = target;
                    fade[i] = 1;
                    places[i].GetComponent<SpriteRenderer>().sprite = masks[target];
                    found++;
                    realSprite++;
                    if (found == 2 || found == opened)
                    {
                        shrink = true;
                        setMHvalues();
                        break;
                    }
                }
            }
        }
    }

    private bool endIntro()
    {
        for (int i = 0; i < bossPiecesReady.Length; i++)
        {
            if (!bossPiecesReady[i])
            {
                return false;
            }
        }
        return true;
    }

	
	void Update () 
    {
        if (!inited)
        {
            return;
        }
        if (intro)
        {
            for (int i = 0; i < unlocked; i++)
            {
                // Each piece moves by its remaining offset plus a unit step, so it slows as it
                // nears the target but never stalls. Example: 2 units away at 60 fps gives (2 + 1)
                // * 3 / 60 = 0.15 units this frame.
                bossPieceMovingDirection = startPos[i] - pieces[i].transform.localPosition;
                if (bossPieceMovingDirection.magnitude >= 1)
                {
                    pieces[i].transform.localPosition += (bossPieceMovingDirection+bossPieceMovingDirection.normalized) * 3 * Time.deltaTime;
                    // Far pieces spin 5 degrees per frame, even indices one way and odd indices
                    // the other.
                    pieces[i].transform.localRotation = Quaternion.Euler(0,0,pieces[i].transform.localRotation.eulerAngles.z+5*Mathf.Pow(-1,i));
                }
                else if (bossPieceMovingDirection.magnitude >= 0.03f)
                {
                    pieces[i].transform.localPosition += (bossPieceMovingDirection + bossPieceMovingDirection.normalized) * 2 * Time.deltaTime;
                    // Near the target the angle blends toward 360 for even indices and 0 for odd
                    // ones, closing 4 * deltaTime of the gap per frame.
                    pieces[i].transform.localRotation = Quaternion.Euler(0, 0, (180 + 180*Mathf.Pow(-1, i)) * 4 * Time.deltaTime + pieces[i].transform.localRotation.eulerAngles.z * (1 - 4 * Time.deltaTime));
                }
                else
                {
                    // The first frame within 0.03 snaps the piece home. Later frames check whether
                    // every piece has landed, so the intro ends at least one frame after the last
                    // landing.
                    if (!bossPiecesReady[i])
                    {
                        bossPiecesReady[i] = true;
                        pieces[i].transform.localPosition = startPos[i];
                        pieces[i].transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        if (endIntro())
                        {
                            intro = false;
                        }
                    }
                }
            }
        }
        else
        {
            int faded = 0;
            detectTouched();

            for (int i = 0; i < fade.Length; i++)
            {
                switch (fade[i])
                {
                    case 0:
                        break;
                    case 1:
                        temp = places[i].GetComponent<SpriteRenderer>().color;
                        // Alpha changes by 1.5 per second, so a full fade takes about 0.67
                        // seconds.
                        temp.a += 1.5f * Time.deltaTime;
                        places[i].GetComponent<SpriteRenderer>().color = temp;
                        if (temp.a >= 1.0f)
                        {
                            fade[i] = 0;
                        }
                        break;
                    case -1:
                        temp = places[i].GetComponent<SpriteRenderer>().color;
                        temp.a -= 1.5f * Time.deltaTime;
                        places[i].GetComponent<SpriteRenderer>().color = temp;
                        if (temp.a <= 0.0f)
                        {
                            fade[i] = 0;
                        }
                        break;
                }
            }

            if (checkTutorial)
            {
                // A mouse click or any ended touch dismisses the tutorial and starts the game.
                if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        checkTutorial = false;
                        TutorialScript.Instance.hide();
                        LoadableObjectManager.GameStart();
                    }
                    foreach (Touch touch in Input.touches)
                    {
                        if (touch.phase == TouchPhase.Ended)
                        {
                            checkTutorial = false;
                            TutorialScript.Instance.hide();
                            LoadableObjectManager.GameStart();
                        }
                    }
                }
            }

            if (shrink)
            {
                foreach (int fadeValue in fade)
                {
                    if (fadeValue != 0)
                    {
                        faded++;
                    }
                }
                // The scale-down starts only once no slot is still fading.
                if (faded == 0)
                {
                    shrink = false;
                    change = true;
                }
            }

            if (change)
            {
                // Scale drops by 1 per second from 1, so the shrink lasts about a second. Over
                // that time MH moves by (end - start) per second and ends near end.
                base.transform.localScale -= Vector3.one * Time.deltaTime;
                mh.position += (end - start) * Time.deltaTime;
                // At zero scale the UI and controls appear, then either the tutorial waits for a
                // tap or the game starts directly.
                if (transform.localScale.x <= 0.0f)
                {
                    change = false;
                    transform.localScale = Vector3.zero;
                    CanvasScript.Instance.InitUI();
                    ControlsScript.Instance.show();
                    if (TutorialScript.Instance.showTutorial)
                    {
                        TutorialScript.Instance.show();
                        checkTutorial = true;
                    }
                    else
                    {
                        LoadableObjectManager.GameStart();
                    }
                }
            }
        }
	}
}
