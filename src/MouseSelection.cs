/*
 * Turns left clicks seen through cam into moves and turn changes. A click on a collider whose tag
 * parses as a GameManager.Rituals name, and which SaveAction accepts, sends the player's
 * NavMeshAgent to a point in front of that object. Clicking the exit door once four actions are
 * saved returns the player to the pose cached in Start and ends the turn. ResetTurn does the same
 * reset but discards the turn.
 */
using UnityEngine;

public class MouseSelection : MonoBehaviour
{

    // The tag name defined in the inspector based
    // on our current level
    const string DOOR_OBJECT_TAG = "ExitDoor";

    public int EventState;
    public string hitTag;
    float screenX, screenY;
    public Camera cam;
    public GameObject player;
    public GameObject targetPos;
    public GameObject gameManagerObject;
    GameManager gameManager;
    Vector3 initPosition;
    Quaternion initRotation;

    // Use this for initialization
    void Start()
    {
        // gameManagerObject must carry a GameManager, since it is looked up only once.
        gameManager = gameManagerObject.GetComponent<GameManager>();
        initPosition = player.transform.position;
        initRotation = player.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Only colliders within 100 units of the camera count.
            if (Physics.Raycast(ray, out hit, 100))
            {
                Debug.Log("Hit");
                Debug.Log(hit.collider.tag);

                hitTag = hit.collider.tag;

                // Any other tag that does not exactly match a Rituals name is ignored; "Door" is
                // a Rituals name but not the door tag checked here.
                if (hitTag != DOOR_OBJECT_TAG && hitTag != "Untagged")
                {
                    GameManager.Rituals tempRitual;

                    // The && keeps SaveAction from running when the tag is not a ritual name. A
                    // rejected ritual leaves the destination unchanged.
                    if (System.Enum.TryParse(hitTag, out tempRitual) && gameManager.SaveAction(tempRitual))
                    {
                        Debug.Log("Do Ritual Action: " + tempRitual.ToString());

                        // The offset is taken from this object's rotation, not the hit object's.
                        // With no rotation, an object at (2,0,5) gives a target at (2,0,3.5).
                        targetPos.transform.position = hit.transform.position + transform.rotation * Vector3.forward * -1.5f;
                        player.gameObject.GetComponentInParent<NavMeshAgent>().destination = targetPos.transform.position;

                        return;
                    }
                }
                else if (hitTag == DOOR_OBJECT_TAG && gameManager.LimitReached())
                    EndTurn();
            }
        }
    }

    public void ResetTurn()
    {
        player.transform.position = initPosition;
        player.transform.rotation = initRotation;

        targetPos.transform.position = initPosition;
        player.gameObject.GetComponentInParent<NavMeshAgent>().destination = targetPos.transform.position;
        gameManager.ResetLevel();

    }

    void EndTurn()
    {
        player.transform.position = initPosition;
        player.transform.rotation = initRotation;

        // The agent's destination is also set to the start pose, so no earlier target is left for
        // it to move toward.
        targetPos.transform.position = initPosition;
        player.gameObject.GetComponentInParent<NavMeshAgent>().destination = targetPos.transform.position;
        gameManager.EndLevel();
    }
}
