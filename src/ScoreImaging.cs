using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class ScoreImaging : MonoBehaviour {

    Image[] rituals;
    public Image ritual1;
    public Image ritual2;
    public Image ritual3;
    public Image ritual4;

    public Material green;
    public Material orange;
    public Material red;
    public Material grey;

    // Use this for initialization
    void Start () {

    }
	
    void Update() {	

	}

	/// <summary>
	/// Sets the steps images.
	/// </summary>
	/// <param name="currentScoreList">Current score list.</param>
    public void SetScoreImages(List<GameManager.ScoreType> currentScoreList) {

		// Create an array containing all of our stepImages
        rituals = new Image[4];
        // Fills the array on each call, so ResetScoreImage works only after this method has run at
        // least once.
        rituals[0] = ritual1;
        rituals[1] = ritual2;
        rituals[2] = ritual3;
        rituals[3] = ritual4;

        // match item in currentscorelist with image state
        for (int i = 0; i < 4; i ++) {
            switch (currentScoreList[i]) {
            case GameManager.ScoreType.Correct:
                rituals[i].material = green;
                break;
            case GameManager.ScoreType.Almost:
                rituals[i].material = orange;
                break;
            case GameManager.ScoreType.Wrong:
                rituals[i].material = red;
                break;
            // Unreachable with the three ScoreType values; a null material makes the Image use its
            // default look.
            default:
                rituals[i].material = null;
                break;
            }
        }
    }

    public void ResetScoreImage() {
        foreach(Image ritual in rituals) {
            ritual.material = grey;
        }
    }


}
