/*
 * Quit-confirmation dialog: accept quits the application, cancel hides this dialog's GameObject,
 * and the backdrop sprite is dimmed to half alpha.
 */
using UnityEngine;

public class MExit : MonoBehaviour {
    public MButton accessBtn;
    public MButton cancelBtn;
    public MLabel text;

    public GameObject back;

    // Use this for initialization
    void Start() {
        text.text = "Are you sure?";
        accessBtn.onClick = (MButton a) => {
            Application.Quit();
        };
        cancelBtn.onClick = (MButton a) => {
            // Start runs only once, so these handlers stay assigned when the dialog is shown
            // again.
            this.gameObject.SetActive(false);
        };
        back.GetComponent<MSprite>().alpha = 0.5f;
    }

    // Update is called once per frame
    void Update() {

    }
}
