/*
 * Pause popup. InitGui marks it shown, wires sounds and actions on the menu, resume and replay
 * buttons, and places it on the popup sorting layer at the world origin over a half-transparent
 * backdrop. It then requests an interstitial ad.
 */
using UnityEngine;
public class MPause : MScene
{
    public static bool shown = false;
    public MUIComponent label;
    public MButton menuBtn;
    public MButton resumeBtn;
    public MButton replayBtn;
    public void init()
    {
        InitGui();
    }
    protected override void  InitGui()
    {
        base.InitGui();

        shown = true;
        menuBtn.onDown = (a) => { getSound("DownSnd").play(); };
        menuBtn.onClick = (a) =>
        {
            getSound("UpSnd").play();
            Application.LoadLevel("Menu");
        };
        resumeBtn.onDown = (a) => { getSound("DownSnd").play(); };
        resumeBtn.onClick = (a) =>
        {
            getSound("UpSnd").play();
            // Resume undoes the pause: it hides this popup, re-enables the pause button's collider
            // and clears the application pause flag.
            active = false;
            getButton("PauseBtn").collider2D.enabled = true;
            MApplication.instance.pause = false;

        };
        replayBtn.onDown = (a) => { getSound("DownSnd").play(); };
        replayBtn.onClick = (a) =>
        {
            getSound("UpSnd").play();
            Application.LoadLevel("Game");
        };
        label.GetComponent <MLabel>().text = Localization.getText("pause");
        back.renderer.sortingLayerName = "popup";
        label.renderer.sortingLayerName = back.renderer.sortingLayerName;
        // The label draws on the backdrop's layer, one order above it, so the text is not hidden.
        label.renderer.sortingOrder = back.renderer.sortingOrder + 1;
        menuBtn.renderer.sortingLayerName = "popup";
        resumeBtn.renderer.sortingLayerName = "popup";
        replayBtn.renderer.sortingLayerName = "popup";
        MSprite spr = back.GetComponent<MSprite>();
        spr.scaleX = spr.scaleY = 1;
        Vector3 v = this.transform.position;
        // Centres the popup at x and y 0 while keeping its depth.
        v.x = 0;
        v.y = 0;
        this.transform.position = v;
        spr.alpha = 0.5f;
        AdsManager.Instance.ShowInterestial();
    }
    private void OnDestroy()
    {
        // Leaving the scene clears the static flag and the pause flag so they do not carry over.
        shown = false;
        MApplication.instance.pause = false;
    }
}
