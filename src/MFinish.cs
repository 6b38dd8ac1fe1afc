/*
 * Shows the first count stars and hides the rest: count 2 with three stars leaves star2 hidden.
 */
using UnityEngine;

public class MFinish : MUIComponent
{
    public MLabel label;
    public GameObject[] stars;
    public void showStar(int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < count);
        }
    }
}
