/*
 * Switches the click and hover interaction of a floor's eight ritual objects and its spawn point
 * off, or back on. DisableLevel builds the d_GameObjects array that EnableOnThisLevel later walks,
 * so DisableLevel must run first on the same instance. GameManager calls DisableLevel on each
 * history floor it builds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
 
public class DisableScripts : MonoBehaviour {

    GameObject[] d_GameObjects;
    public GameObject shower;
    public GameObject groom;
    public GameObject pet;
    public GameObject dress;
    public GameObject email;
    public GameObject coffee;
    public GameObject breakfast;
    public GameObject tv;
    public GameObject spawnPoint;
    GameObject g;
    int levelNumber;
    GameManager gameManager;

	// Use this for initialization
	void Start () {
		
	}
	
    void Update() {
	
	}

    public void DisableOnEndTurn() {

    }

    /// <summary>
    /// Disables the level.
    /// </summary>
    public void DisableLevel() {
        // The slot order is fixed, and all eight inspector fields must be assigned, since each one
        // is dereferenced in the loop below.
        d_GameObjects = new GameObject[8];
        d_GameObjects[0] = shower;
        d_GameObjects[1] = groom;
        d_GameObjects[2] = pet;
        d_GameObjects[3] = dress;
        d_GameObjects[4] = email;
        d_GameObjects[5] = coffee;
        d_GameObjects[6] = breakfast;
        d_GameObjects[7] = tv;

        foreach (GameObject GObject in d_GameObjects) {

            GObject.GetComponent<MouseOverText>().enabled = false;
            // A disabled collider is ignored by MouseSelection's raycast, so this floor's rituals
            // can't be picked.
            GObject.GetComponent<Collider>().enabled = false;
            GObject.GetComponentInChildren<Canvas>().enabled = false;
            
        }

        spawnPoint.SetActive(false);
    }

    /// <summary>
    /// Also turns this floor's ScoreImaging and StepImaging back on, which DisableLevel itself
    /// never turns off.
    /// </summary>
    public void EnableOnThisLevel() {
        gameObject.GetComponent<ScoreImaging>().enabled = true;
        gameObject.GetComponent<StepImaging>().enabled = true;
        foreach (GameObject GObject in d_GameObjects) {

            GObject.GetComponent<MouseOverText>().enabled = true;
            GObject.GetComponent<Collider>().enabled = true;
            GObject.GetComponentInChildren<Canvas>().enabled = true;
        }
        spawnPoint.SetActive(true);
    }
}
