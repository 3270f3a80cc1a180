/*
 * Toggles the static GodMode flag each time the attached PushControl activates, and hides this
 * sprite while god mode is on.
 */
using UnityEngine;

public class GodModeScript : MonoBehaviour
{
    public static bool GodMode = false;

    private PushControl pc;
    private SpriteRenderer rend;

    private void Awake()
    {
        pc = GetComponent<PushControl>();
        rend = GetComponent<SpriteRenderer>();

        pc.OnActivate += () => { SwitchModes(); };
        pc.Active = true;
    }

    private void SwitchModes()
    {
        GodMode = !GodMode;
        rend.enabled = !GodMode;
    }

    void OnEnable()
    {
        // The flag is static and may have changed while this object was disabled, so visibility is
        // synced again on enable.
        rend.enabled = !GodMode;
    }
}
