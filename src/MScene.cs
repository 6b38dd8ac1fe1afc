/*
 * Base behaviour for scenes: its first frame's Start calls InitGui, and each LateUpdate calls
 * OnBackClick when Escape was pressed that frame. Subclasses override both hooks, and the get
 * helpers return the MButton or MSound of a live object found by name.
 */
using UnityEngine;

public class MScene : MonoBehaviour
{
    public GameObject back;
    void Start()
    {
        InitGui();
    }
    // LateUpdate, as Game's own Update would hide an Update here.
    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackClick();
        }
    }
    protected virtual void InitGui()
    {
    }
    protected virtual void OnBackClick()
    {
    }
    public MButton getButton(string name)
    {
        return GameObject.Find(name).GetComponent<MButton>();
    }
    public MSound getSound(string name)
    {
        return GameObject.Find(name).GetComponent<MSound>();
    }
}
