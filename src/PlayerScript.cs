/*
 * Controls the swinging player. Taps cast rays to attach a distance-joint rope from the hand to
 * whatever collider is hit. A rope tip object eases toward the attach point, and a line is redrawn
 * each frame from the rope origin to that tip. Left and right buttons push the hand sideways while
 * held, the camera follows the hand's x, and falling below y -10 ends the level as a loss through
 * Game.Complete.
 */
using UnityEngine;
public class PlayerScript : MonoBehaviour
{
    public GameObject createRopePos;
    Vector3 posConnect;
    bool flagCreateRope;
    GameObject ropeLine;
    GameObject connectBody;
    Vector3 posConnectInGlobal;
    GameObject brushPoin;
    public Material ropeMaterial;
    public GameObject hand;
    /// <summary>
    /// Sideways push: -1 while left is held, 1 while right is held, 0 after release.
    /// </summary>
    private float speedSweeng;
    public MButton leftBtn;
    public MButton rightBtn;
	void Start ()
    {
        leftBtn.onDown = (a) => { speedSweeng = -1; };
        leftBtn.onClick = (a) => { speedSweeng = 0; };

        rightBtn.onDown = (a) => { speedSweeng = 1; };
        rightBtn.onClick = (a) => { speedSweeng = 0; };

        brushPoin = new GameObject(); 
        brushPoin.transform.position = Vector3.zero;
	}
	void Update ()
    {
        // Below y -10 counts as a fall: the level is lost and the hand stops moving under physics.
        if (hand.transform.position.y < -10)
        {
            Camera.main.GetComponent<Game>().Complete(false,0);
            hand.rigidbody2D.isKinematic = true;
        }
        // Adds speedSweeng*15 per second to horizontal velocity; at 60 fps, one frame adds 0.25.
        hand.rigidbody2D.velocity = new Vector2(hand.rigidbody2D.velocity.x + speedSweeng * Time.deltaTime * 15, hand.rigidbody2D.velocity.y);
        // Moves the rope tip by 15*deltaTime of the remaining gap each frame, a quarter at 60 fps,
        // until it is within 0.05, so the rope appears to shoot out.
        if ((brushPoin!=null)&&(Vector2.Distance(brushPoin.transform.position, posConnectInGlobal) > 0.05f))
        {
            Vector3 pos = brushPoin.transform.position;
            pos.x += (posConnectInGlobal.x - brushPoin.transform.position.x) * Time.deltaTime * 15;
            pos.y += (posConnectInGlobal.y - brushPoin.transform.position.y) * Time.deltaTime * 15;
            brushPoin.transform.position = pos;
        }
        drawLine();
        Vector3 camPos = Camera.main.transform.position;
        camPos.x = hand.transform.position.x;
        Camera.main.transform.position = camPos;
        // Keeps the joint's anchor on the hand at the rope origin's local position each frame.
        hand.GetComponent<DistanceJoint2D>().anchor = createRopePos.transform.localPosition;
        // Every touch is handled; the mouse is read only when there are no touches.
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                myRay(touch.position);
            }
        }else if (Input.GetMouseButtonDown(0))
        {
            myRay(Input.mousePosition);
        }
	}
    private void myRay(Vector3 pos)
    {
        Ray ray = GameObject.Find("UICamera").GetComponent<Camera>().ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        // Taps on a UI button, seen through the UI camera, must not also fire a rope.
        if ((hit.collider != null)&&(hit.collider.gameObject.tag == "Button"))
        {
            return;
        }
        ray = Camera.main.ScreenPointToRay(pos);
        hit = Physics2D.Raycast(ray.origin, ray.direction);
        // Tapping a bonus never attaches a rope.
        if ((hit.collider != null) && (hit.collider.gameObject.tag == "Bonus"))
        {
            return;
        }
        
        // After an attach, further taps are ignored for one second until flagReturn clears the
        // flag, including taps on empty space.
        if (!flagCreateRope)
        {
            if (hit.collider != null)
            {
                flagCreateRope = true;
                Invoke("flagReturn", 1);
                connectBody = hit.collider.gameObject;
                posConnectInGlobal = Camera.main.ScreenToWorldPoint(pos);
                // Offset from the hit object's position to the tap point, used as the joint's
                // connected anchor.
                posConnect = Camera.main.ScreenToWorldPoint(pos) - hit.collider.gameObject.transform.position;
                connect();
                if (brushPoin != null)
                {
                    Destroy(brushPoin);
                }
                // A fresh tip starts at the rope origin so Update animates it out to the new
                // point.
                brushPoin = new GameObject();
                brushPoin.transform.position = createRopePos.transform.position;
            }
            else
            {
                // Tapping empty space lets go: the joint is disabled and the tip removed, so
                // drawLine draws no rope.
                hand.GetComponent<DistanceJoint2D>().enabled = false;
                if (brushPoin != null) { Destroy(brushPoin); }
            }
        }
    }
    private void connect()
    {
        hand.GetComponent<DistanceJoint2D>().enabled = true;
        
        hand.GetComponent<DistanceJoint2D>().connectedBody = connectBody.rigidbody2D;
        // Rope length is the current distance from the tap point to the rope origin, so attaching
        // does not pull the hand at once.
        hand.GetComponent<DistanceJoint2D>().distance = Vector2.Distance(posConnectInGlobal, createRopePos.transform.position);
        hand.GetComponent<DistanceJoint2D>().connectedAnchor = posConnect;
    }
    private void flagReturn()
    {
        flagCreateRope = false;
    }
    private void drawLine()
    {
        
        // The line object is destroyed and recreated every frame rather than updated.
        if (ropeLine != null) { Destroy(ropeLine); };
        if (brushPoin != null)
        {
            ropeLine = new GameObject();
            LineRenderer lineRenderer = ropeLine.AddComponent<LineRenderer>();
            lineRenderer.useWorldSpace = true;

            Color col = Color.blue;
            lineRenderer.SetColors(col, col);
            lineRenderer.SetVertexCount(2);
            lineRenderer.SetPosition(0, createRopePos.transform.position);
            lineRenderer.SetPosition(1, brushPoin.transform.position);
            lineRenderer.renderer.sortingLayerName = "ui";
            lineRenderer.renderer.sortingOrder = 2;
            lineRenderer.renderer.sortingLayerID = 2;
            lineRenderer.SetWidth(0.05f, 0.05f);
            
            lineRenderer.material = ropeMaterial;
        }
    }
}
