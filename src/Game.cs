/*
 * Runs one level scene. Start spawns building pieces according to the level, sets the camera's
 * horizontal limits, and a moment later counts the Bonus-tagged objects that form the score
 * target. recountScore adds collected bonuses, and nextSquirrle spends one of the spare squirrels.
 * Either path can end the level through Complete, which freezes the player, shows the finish panel
 * and saves stars on a win. Pause and back handling toggle the application's shared pause flag and
 * the pause button's collider together.
 */
using UnityEngine;

public class Game : MScene
{
    public GameObject pause;
    public GameObject finish;
    public float leftborder;
    float rightborder;
    public GameObject[] fakeSquirrles;
    public GameObject squirrlePrefap;
    public tk2dTextMesh scoreTextMesh;
    int score;
    int maxScore;
    public GameObject build;
    bool flagStart = true;
    /// <summary>
    /// Spare squirrels left. It starts at 2, so nextSquirrle can spawn two more before a loss, and
    /// it also indexes fakeSquirrles, which needs at least two entries.
    /// </summary>
    int lastSquirrle = 2;
    float incremearCameraMove;
    protected override void  InitGui()
    {
        base.InitGui();
    }
    void Start()
    {
        HidePause();
        getButton("PauseBtn").onClick = (a) => { ShowPause(); };
        // Spawns currentLevel*5+5 pieces 4 units apart, starting at x=4; level 0 gives five at x=4
        // through 20, and level 1 gives ten up to x=40.
        for (int i = 0; i < ((MApplication.instance.currentLevel)*5+5); i++)
        {
            Instantiate(build, new Vector3(i * 4+4, 0, 1), Quaternion.identity);
        }
        // Camera limits keep the view inside x from -6.4 to 19.2; with a view 12.8 wide, the
        // camera centre may range from 0 to 12.8.
        leftborder = -6.4f + MApplication.instance.worldViewArea.width / 2;
        rightborder = 19.2f - MApplication.instance.worldViewArea.width / 2;
        score = 0;
        // Counting is delayed 0.1 s so it runs after Start has finished rather than during it.
        Invoke("countBonuses", 0.1f);

    }

    private void countBonuses()
    {
        flagStart = true;
        maxScore = GameObject.FindGameObjectsWithTag("Bonus").Length;
        // Adding zero only refreshes the text to 0/N; if no bonuses exist, score already equals
        // maxScore and the level is won at once.
        recountScore(0);
    }
   
    public void nextSquirrle()
    {
        // Having no bonuses left counts as a win even when squirrels remain.
        if (GameObject.FindGameObjectsWithTag("Bonus").Length <= 0)
        {
            Complete(true, 3);
            return;
        }
        if (lastSquirrle <= 0)
        {
            Complete(false, 0);
            return;
        }
        // Decrement before indexing: the first call removes fakeSquirrles[1], the second removes
        // fakeSquirrles[0], and a third call, with lastSquirrle at 0, loses.
        lastSquirrle--;
        Destroy(fakeSquirrles[lastSquirrle]);
        Instantiate(squirrlePrefap);
    }
    public void recountScore(int count)
    {
        score += count;
        scoreTextMesh.text = score.ToString() + "/" + maxScore.ToString();
        // Only an exact match finishes the level, so the score must land on maxScore.
        if (score == maxScore)
        {
            Complete(true, 3);
        }
    }
    public void cameraMove(Vector3 camPos)
    {
        // Keeps the camera's depth and pins y to 0, so only x follows the given position, clamped
        // between the borders.
        camPos.z =Camera.main.transform.position.z;
        camPos.y = 0;
        if (camPos.x < leftborder)
        {
            camPos.x = leftborder;
        }
        if (camPos.x > rightborder)
        {
            camPos.x = rightborder;
        }
        Camera.main.transform.position = camPos;
    }
    public void ShowPause()
    {
        // The pause button's collider stays off while the panel shows so it cannot be pressed
        // again; HidePause turns it back on.
        getButton("PauseBtn").collider2D.enabled = false;
        MApplication.instance.pause = true;
        pause.active = true;

    }
    public void HidePause()
    {
        getButton("PauseBtn").collider2D.enabled = true;
        MApplication.instance.pause = false;
        pause.active = false;
    }
    public void RetryClick()
    {
        Application.LoadLevel("Game");
    }
    public void MenuClick()
    {
        Application.LoadLevel("Menu");
    }
    public void NextClick()
    {
        Application.LoadLevel("Menu");
    }
    private void ShowFinish(string text)
    {
        getButton("PauseBtn").collider2D.enabled = false;
        finish.active = true;
        finish.GetComponentInChildren<MFinish>().label.text = text;
    }
    public void Complete(bool complete,int stars)
    {
        if (GameObject.Find("player1").rigidbody2D != null)
        {
            GameObject.Find("player1").rigidbody2D.isKinematic = true;
        }
        if (GameObject.Find("container") != null)
        {
            GameObject.Find("container").SetActive(false);
        }
        ShowFinish(Localization.getText(complete ? "win": "lose"));
        // The stars argument is replaced by spare squirrels plus one: 3 when none were used, 1
        // after both.
        stars = lastSquirrle + 1;
        if (complete)
            finish.GetComponent<MFinish>().showStar(stars);
        if (complete)
        {
            // A win records stars for this level and sets the profile's levels to the next level
            // index.
            MApplication.instance.profile.setStars(MApplication.instance.currentLevel, stars);
            MApplication.instance.profile.levels = MApplication.instance.currentLevel + 1;
        }
        else
        {
            // A loss freezes time, which also stops the Space screenshot in Update; OnDestroy sets
            // it back to 1 when the scene is left.
            Time.timeScale = 0;
        }
    }
    void OnDestroy()
    {
        Time.timeScale = 1;
    }
    void Update()
    {
        if (Time.timeScale != 0)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                screenShoote();
            }
        }
    }
    private void screenShoote()
    {
        // Random.Range with ints excludes the upper bound, giving names screen0 through
        // screen11110 in the persistent data folder.
        string path = Application.persistentDataPath + "/screen" + Random.Range(0, 11111).ToString() + ".png";
        Debug.Log(path);
        Application.CaptureScreenshot(path);
    }
    protected override void OnBackClick()
    {
        base.OnBackClick();
        // Back leaves for the level list once the finish panel shows; otherwise it toggles the
        // pause panel.
        if (finish.active)
        {
            Application.LoadLevel("Levels");
        }
        else
        if (MApplication.instance.pause)
        {
            HidePause();
        }
        else
        {
            ShowPause();
        }
    }
}
