/*
 * Base for objects that persist across scene loads and register with LoadableObjectManager on
 * Awake, exposing empty lifecycle hooks for subclasses to override.
 */
using UnityEngine;
public class LoadableObject : MonoBehaviour
{
    public LoadableObject() { }

    public virtual void OnInit() { }

    public virtual void OnLevelLoad(int level) { }

    public virtual void OnGamePaused(bool paused) { }

    public virtual void OnLevelReset() { }

    public virtual void OnLevelCleared() { }

    public virtual void OnGameOver() { }

    public virtual void OnGameStart() { }

    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LoadableObjectManager.Add(this);
    }
}
