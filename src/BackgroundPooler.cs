using UnityEngine;
using System;
using System.Collections.Generic;
using pelrarix;

/// <summary>
/// Manages backgrounds for each world - loads, controls and unloads all
/// visual components of the environment.
/// </summary>
public class BackgroundPooler : LoadableObject
{
    /// <summary>
    /// BAckground singleton.
    /// </summary>
    public static BackgroundPooler Instance;

    /// <summary>
    /// Background Y-offset
    /// </summary>
    public static float yOffset = 0;

    /// <summary>
    /// Last vertical offset
    /// </summary>
    public static float OffsetDelta = 0;

    /// <summary>
    /// Parent objects for different worlds.
    /// </summary>
    public GameObject[] parents;

    /// <summary>
    /// Parent game objects for environment pool for different worlds.
    /// </summary>
    public GameObject[] envParents;

    /// <summary>
    /// Initialization marks for different worlds.
    /// </summary>
    private bool[] inited;

    /// <summary>
    /// Are these backgrounds active at the moment?
    /// </summary>
    private bool active;

    /// <summary>
    /// Active flag property, also controlling current environment pool state.
    /// </summary>
    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            // Also switches the environment pool picked by the current world and challenge flag,
            // so those must be set before Active is assigned.
            GetCurrentEnvironment().Active = value;
        }
    }

    /// <summary>
    /// Component for all additional background visual effects
    /// </summary>
    public GameObject backgroundCamera;

    /// <summary>
    /// Transform for all additional background visual effects
    /// </summary>
    public Transform backcam;

    /// <summary>
    /// Environment pools for different worlds.
    /// </summary>
    public VisualPooler[] environment;

    /// <summary>
    /// Increases background vertical offset.
    /// </summary>
    /// <param name="incr">Increment</param>
    static public void IncreaseOffset(float incr)
    {
        // Assigned, not added: only the last increment in a frame is kept, and LateUpdate resets
        // it to zero.
        OffsetDelta = incr;
        yOffset += incr;
    }

    /// <summary>
    /// Gets current pool of backgrounds for the world
    /// </summary>
    public List<Layer> GetCurrentLayers()
    {
        // Challenge mode takes precedence over the world number.
        if (GameState.challenge) return layers2;
        switch(CustomLoadingManager.world)
        {
            case -1: return layers;
            case 0: return layers;
            case 1: return layers2;
            case 2: return SecretLevel;
        }
        // Any other world value yields null.
        Debug.Log("Empty layer list at world " + CustomLoadingManager.world);
        return null;
    }

    /// <summary>
    /// Gets current environment visual pool.
    /// </summary>
    public VisualPooler GetCurrentEnvironment()
    {
        if (GameState.challenge) return environment[1];
        if (CustomLoadingManager.world == -1) return environment[0];
        return environment[CustomLoadingManager.world];
    }

    /// <summary>
    /// Array of background layers for plains.
    /// </summary>
    public List<Layer> layers;

    /// <summary>
    /// Array of background layers for mountains.
    /// </summary>
    public List<Layer> layers2;

    /// <summary>
    /// Array of background layers for secret level.
    /// </summary>
    public List<Layer> SecretLevel;

    /// <summary>
    /// Background vertical parallax modifier from the current ship height
    /// </summary>
    static float verticalParallaxModifier = 0;
    /// <summary>
    /// Background vertical parallax modifier from the current ship height
    /// </summary>
    public static float VerticalParallaxModifier
    {
        get { return verticalParallaxModifier; }
    }
    /// <summary>
    /// Calculates background vertical parallax modier from the current ship height
    /// </summary>
    public static void setVerticalParallaxModifier()
    {
        float height = MHControlScript.Instance.transform.position.y;
        // One unit short of the camera's half-height, so the modifier reaches 0 or 1 before the
        // ship touches the screen edge.
        float halfHeight = Camera.main.orthographicSize - 1f;
        if (height < -halfHeight)
            height = -halfHeight;
        if (height > halfHeight)
            height = halfHeight;
        // Maps the clamped height to 0 at the top edge, 0.5 at centre and 1 at the bottom; e.g.
        // orthographicSize 5 gives halfHeight 4, and height 2 gives (4 - 2) / 8 = 0.25.
        verticalParallaxModifier = (halfHeight - height) / (2f * halfHeight);
    }

    protected override void Awake()
    {
        base.Awake();
        inited = new bool[3] { false, false, false };
        Instance = this;
        Active = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets active one parent for backgrounds, when others set unactive.
    /// </summary>
    /// <param name="id"></param>
    void SetActiveParent(int id)
    {
        for (int i = 0; i < parents.Length; i++)
        {
            // envParents needs at least as many entries as parents.
            parents[i].SetActive(i == id);
            envParents[i].SetActive(i == id);
        }
    }

    /// <summary>
    /// Initialize current layer and environment pools.
    /// </summary>
    public void Init()
    {
        int world = CustomLoadingManager.world;
        // Same mapping as GetCurrentLayers and GetCurrentEnvironment: world -1 uses slot 0 and
        // challenge always uses slot 1, sharing its init flag with world 1.
        if (world == -1) world = 0;
        if (GameState.challenge) world = 1;
        // Pools are built once per slot; later calls only switch which parents are visible.
        if (inited[world])
            SetActiveParent(world);
        else
        {
            for (int i = 0; i < GetCurrentLayers().Count; i++)
                GetCurrentLayers()[i].Init(parents[world], i);
            GetCurrentEnvironment().Init();
            inited[world] = true;
            SetActiveParent(world);
        }
    }

    public override void OnGamePaused(bool paused)
    {
        Active = !paused;
    }

    public override void OnLevelLoad(int level)
    {
        // Drops a Hide still pending from an earlier level 1 load, so it cannot disable the object
        // after a later load.
        CancelInvoke("Hide");

        if (level != 1)
        {
            gameObject.SetActive((level == 2) || (level >= 4));
        }
        else
        {
            Active = false;
            // Active is cleared at once, but the object stays enabled for half a second.
            Invoke("Hide", 0.5f);
        }

        if (level == 2 || level >= 4)
        {
            // Only level 4 turns Active back on; level 2 and levels above 4 keep the current
            // value.
            if (level == 4) Active = true;
        }

    }

    public override void OnGameStart()
    {
        Init();
        yOffset = 0f;
        Active = true;
        gameObject.SetActive(true);
        // From world 2 up this returns before touching layer 2; the other worlds need at least
        // three layers.
        if (CustomLoadingManager.world >= 2) return;
        for(int i = 0; i < GetCurrentLayers()[2].pool.Pooled.Length; i++)
        {
            // Only entries of this type are reassigned; others are skipped.
            var spriteObject = GetCurrentLayers()[2].pool.Pooled[i] as ExtendedRandomSpriteObject;
            if (spriteObject != null)
            {
                if (GameState.challenge)
                {
                    spriteObject.AssignChallenge();
                }
                else
                {
                    spriteObject.AssignCustom();
                }
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void OnLevelReset()
    {
        yOffset = 0f;
    }

    public override void OnLevelCleared()
    {
        yOffset = 0f;
        Active = false;
    }

    public override void OnGameOver()
    {
        Active = false;
    }

    private void Update()
    {
        if (Active)
        {
            setVerticalParallaxModifier();
            foreach (var layer in GetCurrentLayers())
                layer.onUpdate();
        }
    }

    private void LateUpdate()
    {
        // Makes OffsetDelta a per-frame value that stays zero in frames without an increment.
        OffsetDelta = 0;
    }
}
