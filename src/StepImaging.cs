using UnityEngine;
using UnityEngine.UI;
 
public class StepImaging : MonoBehaviour {

    Image[] rituals;
    public Image ritual1;
    public Image ritual2;
    public Image ritual3;
    public Image ritual4;

    public Material green;
    public Material grey;


    short currentStep;


    // Use this for initialization
    void Start () {
        // AddStep, ResetState and SetScoreImages are safe only after Start has filled this array.
        rituals = new Image[4];
        rituals[0] = ritual1;
        rituals[1] = ritual2;
        rituals[2] = ritual3;
        rituals[3] = ritual4;
        ResetState();
	}

	///
	/// Sets all of the steps back to their green state
	///
    public void ResetState() {
        foreach (Image ritual in rituals)
        {
            ritual.material = green;
        }
        currentStep = 0;
    }

    // Update is called once per frame
    void Update () {

	}

    /// <summary>
    /// Called once per saved ritual; SaveAction's limit of four keeps currentStep within 0 to 3,
    /// and ResetState sets it back to 0.
    /// </summary>
    public void AddStep() {
        
        rituals[currentStep].material = grey;
        currentStep++;
    }

    public void RemoveStep() {
    }
}
