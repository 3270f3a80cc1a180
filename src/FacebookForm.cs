/*
 * Draws an immediate-mode share form over the top third of the screen while socialAskMessage is
 * true: two header lines, a text field of up to 200 characters, and confirm and cancel buttons.
 * Texts and header font are set once, on first enable, from GameState.LanguageId, with 0 giving
 * Russian and anything else English. Confirm or Enter with a non-empty message hides the form,
 * re-enables menu controls and passes the text to FacebookManager.Share. Cancel or Escape hides it
 * without sharing. LoadScreenshot reads a saved screenshot file into a texture.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookForm : MonoBehaviour {
	public static FacebookForm Instance;
	
	public Texture background;
	public Font customFont;
	private Texture2D screenshot;
	private GUIStyle font;
	private string confirm;
	private string cancel;
	private bool inited;

	public bool socialAskMessage = true;
	private float margin = 0.1f;
	private string socialMessage = string.Empty;
	private string[] headers = new string[2];
	private void OnEnable() {
		Instance = this;
		Init();
	}

	private void Init() {
		// The guard means a language change after the first enable isn't picked up.
		if(!inited) {
			inited = true;
			switch(GameState.LanguageId) {
			case 0:
				headers[0] = "Оставьте свой";
				headers[1] = "комментарий:";
				confirm = "Поделиться через Facebook";
				cancel = "Отмена";
				break;
			default:
				headers[0] = "Write your";
				headers[1] = "comment:";
				confirm = "Share to Facebook";
				cancel = "Cancel";
				break;
			}
			font = new GUIStyle();
			font.fontSize = Mathf.FloorToInt(ScreenInfo.fontSize * 1.65f);
			font.fontStyle = FontStyle.Bold;
			font.normal.textColor = Color.white;
			font.font = customFont;
		}
	}

    private bool LoadScreenshot() {
        if (System.IO.File.Exists(Application.persistentDataPath + "/" + SpawnerScript.Screenshot)) {
            Texture2D ss = null;
            byte[] fileData = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + SpawnerScript.Screenshot);
            // The 2x2 size is only initial, because LoadImage resizes the texture to the file's
            // image; when the file is missing, screenshot keeps its previous value.
            ss = new Texture2D(2, 2);
            ss.LoadImage(fileData);
            screenshot = ss;
            return true;
        }
        return false;
    }
    void OnGUI () {
		if(socialAskMessage) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height / 3f), background, ScaleMode.StretchToFill);
			GUI.Label( new Rect(Screen.width / 40f, Screen.height / 14f, Screen.width / 3f, Screen.height / 6f), headers[0], font);
			GUI.Label( new Rect(Screen.width / 40f, Screen.height / 6f, Screen.width / 3f, Screen.height / 6f), headers[1], font);
			// Sizes scale from a 960-pixel-wide reference: at 1920 wide the 83 becomes 166 pixels.
			if(GUI.Button(new Rect(Screen.width * 7.05f / 10f, Screen.height / 10f, Screen.width / 5f, 83f * Screen.width / 960f), confirm) 
			   || (Event.current.type == EventType.keyDown && (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter))) {
				// An empty message keeps the form open.
				if(socialMessage != string.Empty) {
					socialAskMessage = false;
					NewMenuScript.Instance.SetControlsActive(true);
					FacebookManager.Share(socialMessage);
				}
			}
			if(GUI.Button(new Rect(Screen.width * 9.1f / 10f, Screen.height / 10f, 83f * Screen.width / 960f, 83f * Screen.width / 960f), cancel)
			   || (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Escape)) {
				socialAskMessage = false;
				NewMenuScript.Instance.SetControlsActive(true);
			}

			// Checked again because the buttons above may have closed the form in this same pass;
			// focus is forced onto the field each pass so typing always lands there.
			if(socialAskMessage) {
				GUI.skin.textField.fontSize = ScreenInfo.fontSize;
				GUI.skin.textField.fontStyle = FontStyle.Bold;
				GUI.skin.textField.wordWrap = true;
				GUI.skin.textField.focused.textColor = Color.white;
				GUI.SetNextControlName("socialTextArea");
				socialMessage = GUI.TextField(new Rect(Screen.width / 3f, margin, Screen.width / 2.75f - margin * 2f, Screen.height / 3f - margin * 2f), socialMessage, 200);
				GUI.FocusControl("socialTextArea");
			}
			else {
				NewMenuScript.Instance.SetControlsActive(true);
			}
		}
	}
}
