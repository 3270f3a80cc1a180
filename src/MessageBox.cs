/*
 * Drives one on-screen dialog in two modes: a plain notification (mode 0) and a confirm/cancel
 * prompt (mode 1). Both are reached through the static Instance, which Awake sets, so no static
 * call may run before Awake. Show or ShowConfirmCancelMessage records the mode in id, hides that
 * mode's buttons, stores the callbacks and starts Animate. Animate steps the panel through the
 * Animation sprites while fading the text in, then reveals the buttons. A button press reaches
 * Confirm or Cancel, which after a short delay hide both panels and run the stored callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class MessageBox : MonoBehaviour
{
    public delegate void OnOKPress();
    public static MessageBox Instance;
    public Sprite[] Animation;
    public Image[] panels;
    public Text text;
    public GameObject notification;
    public GameObject confirm;
    public Text text2;
    public Button OKbutton;
    public Button confirmButton;
    public Button cancelButton;
    public Text[] ButtonNotices;
    public Image ConfirmImage;
    public Sprite DefaultButton;
    public OnOKPress click;
    public OnOKPress cancel;
    public Text CancelText;
    /// <summary>
    /// Seconds between sprite frames. Frame 0 shows at once, so with 10 sprites the remaining 9
    /// steps take about 9 × 0.05 = 0.45 s.
    /// </summary>
    static float AnimationInterval = 0.05f;
    /// <summary>
    /// Stays -1 until the first Show. It indexes panels and picks which text and buttons the other
    /// methods touch, and only the values 0 and 1 are handled.
    /// </summary>
    int id = -1;
    void Awake()
    {
        Instance = this;
        CancelText.text = GameState.LanguageId == 0 ? "Отмена" : "Cancel";
    }
    void Start()
    {
        Hide();
    }
    void SetInitState(int id)
    {
        this.id = id;
        panels[id].sprite = Animation[0];
        switch (id)
        {
            case 0:
                OKbutton.gameObject.SetActive(false);
                break;
            case 1:
                confirmButton.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(false);
                for (int i = 0; i < ButtonNotices.Length; i++)
                {
                    ButtonNotices[i].gameObject.SetActive(false);
                }
                break;
        }
        SetTextAlpha(0);
    }
    void SetFinalState()
    {
        switch (id)
        {
            case 0:
                OKbutton.gameObject.SetActive(true);
                break;
            case 1:
                confirmButton.gameObject.SetActive(true);
                cancelButton.gameObject.SetActive(true);
                for (int i = 0; i < ButtonNotices.Length; i++)
                {
                    ButtonNotices[i].gameObject.SetActive(true);
                }
                break;
        }
    }
    void Launch()
    {
        // Each Launch starts a new coroutine, and nothing here stops one that is already running.
        StartCoroutine("Animate");
    }
    void SetTextAlpha(int frame)
    {
        switch (id)
        {
            case 0:
                // Alpha is the frame divided by the sprite count, so the text starts fully
                // transparent. It peaks at (Length−1)/Length, for example 9/10 = 0.9 with 10
                // sprites, because the loop ends before frame equals Length.
                text.color = SpriteManagement.GetAlphaBlack((float)frame / Animation.Length);
                break;
            case 1:
                text2.color = SpriteManagement.GetAlphaBlack((float)frame / Animation.Length);
                break;
        }
    }
    public static void Show(string text, OnOKPress action)
    {
        Instance.SetInitState(0);
        Instance.text.text = text;
        Instance.notification.SetActive(true);
        Instance.click = action;
        Instance.Launch();
    }
    public static void ShowConfirmCancelMessage(string text, bool ConfirmActive, string ConfirmText, OnOKPress OnConfirm, OnOKPress OnCancel, Sprite button = null)
    {
        Instance.SetInitState(1);
        Instance.text2.text = text;
        Instance.ButtonNotices[0].text = ConfirmText;
        // Disabling only blocks presses on the confirm button; the button stays visible, and
        // cancelButton is not touched.
        Instance.confirmButton.interactable = ConfirmActive;
        if (button == null)
        {
            Instance.ConfirmImage.sprite = Instance.DefaultButton;
        }
        else
        {
            Instance.ConfirmImage.sprite = button;
        }
        Instance.confirm.SetActive(true);
        Instance.click = OnConfirm;
        Instance.cancel = OnCancel;
        Instance.Launch();
    }
    public void Confirm()
    {
        // The 0.2 s delay goes through Invoke by method name, so keep these names in step. A
        // second press within it replaces the pending reaction, so the callback runs once.
        CancelInvoke("ConfirmReaction");
        Invoke("ConfirmReaction", 0.2f);
    }
    public void Cancel()
    {
        CancelInvoke("CancelReaction");
        Invoke("CancelReaction", 0.2f);
    }
    /// <summary>
    /// The callback is read through Instance, so it runs whatever the latest Show call stored, even
    /// if that call came during the delay.
    /// </summary>
    void ConfirmReaction()
    {
        Hide();
        if (Instance.click != null)
        {
            Instance.click();
        }
    }
    void CancelReaction()
    {
        Hide();
        if (Instance.cancel != null)
        {
            Instance.cancel();
        }
    }
    public static void Hide()
    {
        Instance.confirm.SetActive(false);
        Instance.notification.SetActive(false);
    }
    IEnumerator Animate()
    {
        int frame = 1;
        float timer = AnimationInterval;
        // Frame 0 was already set by SetInitState, so the loop starts at 1 and waits one full
        // interval before each change.
        while (frame < Animation.Length)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                panels[id].sprite = Animation[frame];
                SetTextAlpha(frame);
                timer = AnimationInterval;
                frame++;
            }
            yield return null;
        }
        // The buttons are enabled only after the last frame, so presses cannot arrive while the
        // panel is still animating.
        SetFinalState();
        yield return null;
    }
}
