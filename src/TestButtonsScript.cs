/*
 * Debug buttons that wipe the save or unlock everything. The sceneLoaded handler registered in
 * Awake shows them only after the main menu scene loads and hides them for every other scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestButtonsScript : MonoBehaviour {
    public GameObject[] buttons;

    void Awake()
    {
        SceneManager.sceneLoaded += SetButtonsActive;
    }

    public void ClearSave()
    {
        GameState.ClearSaveData();
    }

    public void UnlockAll()
    {
        // advance is called until progress reaches 20, then coins and the bonus grade are set
        // before saving.
        while (GameState.progress < 20)
            GameState.advance();

        GameState.coins = 3000;
        BonusInterface.Grade = 4;

        for (int i = 0; i < SpawnerScript.EventInfos.Length; i++)
            for (int j = 0; j < SpawnerScript.EventInfos[i].Length; j++)
                SpawnerScript.EventInfos[i][j].progress = (int)EventInfo.ModeProgress.secret;

        // Every event is first marked secret, and only the first one of the first group is then
        // set to completed.
        SpawnerScript.EventInfos[0][0].progress = (int)EventInfo.ModeProgress.completed;

        GameState.save();


    }

    private void SetButtonsActive(bool value)
    {
        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(value);
        }
    }
    void SetButtonsActive(Scene scene, LoadSceneMode mode)
    {
        switch(scene.buildIndex)
        {
            case (int)LoadableObjectManager.SceneType.MainMenu:
                SetButtonsActive(true);
                break;
            default:
                SetButtonsActive(false);
                break;
        }
    }
}
