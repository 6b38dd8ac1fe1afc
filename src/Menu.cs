/*
 * Main menu: Play leads to the level list, Settings to the settings scene, and back shows the exit
 * container.
 */
using UnityEngine;

public class Menu : MScene
{
	protected override void  InitGui()
	{
		base.InitGui();

        getButton("PlayBtn").onClick = (a) => { PlayClick(); };
        getButton("SettingsBtn").onClick = (a) => { SettingClick(); };
        // Creates the music object only when none exists; naming it Music lets later menu loads
        // find it.
        if (GameObject.Find("Music")== null)
        Instantiate(music, Vector3.zero, Quaternion.identity).name ="Music";

	}
    public GameObject exitContainer;
    public GameObject music;
    public void PlayClick()
    {
        Application.LoadLevel("Levels");
    }
    public void SettingClick()
    {
        Application.LoadLevel("Settings");
    }

    protected override void OnBackClick()
    {
        base.OnBackClick();
        exitContainer.SetActive(true);
    }
}
