/*
 * Singleton event object that starts hidden; SetActive(false) also sends every pooled note back to
 * its pool. Game start, level clear and level reset hide it without returning the notes.
 */
using UnityEngine;
using pelrarix;

public class GuitarHeroEvent : LoadableObject
{
    public static GuitarHeroEvent Instance;

    protected override void Awake()
    {
        Instance = this;
        LoadableObjectManager.Add(this);
        gameObject.SetActive(false);
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
        if (!value)
        {
            // Returns each note in the pool's Pooled collection.
            foreach (PoolableObject po in NoteScript.source.Pooled)
                po.returnToPool();
        }
    }

    public override void OnGameStart()
    {
        gameObject.SetActive(false);
    }

    public override void OnLevelCleared()
    {
        gameObject.SetActive(false);
    }

    public override void OnLevelReset()
    {
        gameObject.SetActive(false);
    }
}
