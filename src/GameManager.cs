/*
 * Runs the ritual-guessing loop. StartButton switches to the game camera and draws a hidden master
 * list of four distinct rituals. SaveAction records each clicked ritual, up to four, and EndLevel
 * scores those picks against the master list. Four correct positions win, and ResetGame returns to
 * the intro. Otherwise the turn's picks and scores become a history entry, and BuildLevels
 * restacks one floor per entry above a fresh start floor. After each build, scoreImaging and
 * stepImaging point at the components of the start floor built last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game manager.
/// This class handles the logic of the game
/// including loading the game levels
/// </summary>
/// 
  
public class GameManager : MonoBehaviour {
    /// <summary>
    /// GetRandomValue casts the ints 0 to 6 to this enum, so only Shower through Email can enter
    /// the master list. MouseSelection parses object tags against these names.
    /// </summary>
    public enum Rituals
    {
        Shower,
        Groom,
        Dress,
        Pet,
        Breakfast,
        Coffee,
        Email,
        TV,
        Door
    }

    public enum ScoreType {
        Correct,
        Almost,
        Wrong
    }
    public Camera introCam;
    public Camera gameCam;
    public GameObject levelPrefab;
    public GameObject startLevelPrefab;
    public GameObject roofPrefab;
    GameObject roof;
    public GameObject scoreImagingObject;
    public GameObject stepImagingObject;
    ScoreImaging scoreImaging;
    StepImaging stepImaging;
    public int levelNumber;

    // The correct ordering of events today
    public string[] allEvents;
    public string[] correctEvents;
    /// <summary>
    /// Caps the actions per turn and the master list length, and a win needs this many Correct
    /// scores.
    /// </summary>
    const short MAX_RITUALS = 4;

    /// <summary>
    /// This turn's rituals in click order; SaveAction keeps it free of duplicates.
    /// </summary>
    List<Rituals> currentList;
    /// <summary>
    /// One entry per failed turn, oldest first; BuildLevels turns each into a floor.
    /// </summary>
    List<HistoryManager> historyList = new List<HistoryManager>();
    /// <summary>
    /// The hidden target order; calculateScore compares positions against it.
    /// </summary>
    List<Rituals> masterList = new List<Rituals>();
    /// <summary>
    /// Filled by calculateScore with one score per entry of currentList, in the same order.
    /// </summary>
    public List<ScoreType> currentScoreList = new List<ScoreType>();

    /// <summary>
    /// Pairs one turn's ritual list with its score list for rebuilding a history floor.
    /// </summary>
    private class HistoryManager {
        private List<Rituals> _ritualList = new List<Rituals>();
        private List<ScoreType> _scoreList = new List<ScoreType>();

        public List<Rituals> ritualList
        {
            get
            {
                return _ritualList;
            }
            set
            {
                _ritualList = value;
            }
        }

        public List<ScoreType> scoreList
        {
            get
            {
                return _scoreList;
            }
            set
            {
                _scoreList = value;
            }
        }
    }

    // Used for intialization
    void Start () {
        currentList = new List<Rituals>();
        levelNumber = 0;
        // BuildStartLevel sets scoreImaging and stepImaging before any action can be saved.
        BuildStartLevel();
        BuildRoof();

    }
    /// <summary>
    /// Marks an action for completion.  
    /// Fails if the ritual is already saved or
    /// there are already the maximum number of allotted rituals for today.
    /// </summary>
    /// <returns><c>true</c>, if action was saved, <c>false</c> otherwise.</returns>
    /// <param name="r">R.</param>
    public bool SaveAction(Rituals r) {
        // A duplicate or a fifth ritual returns false without touching any state.
        if (ActionCompleted(r) || LimitReached())
            return false;

        Debug.Log(string.Format("Completed Action: {0}", r.ToString()));
        currentList.Add(r);
        // Greys the next step indicator on the current floor.
        stepImaging.AddStep();
        return true;

    }

    public bool LimitReached()
    {
        if (currentList.Count >= MAX_RITUALS)
            return true;
        return false;
    }

    bool ActionCompleted(Rituals r)
    {
        return currentList.Contains(r);
    }

    void UndoAction() {
    }

    public void EndLevel() {
        // Appends to currentScoreList, so it must run before isWinCondition reads that list.
        calculateScore();

        if (isWinCondition())
            WinGame();
        else {
            var newHistory = new HistoryManager();
            // The entry stores these list references, not copies. Replacing both fields with new
            // lists afterwards, rather than clearing them, keeps the stored entry intact.
            newHistory.ritualList = currentList;
            newHistory.scoreList = currentScoreList;
            historyList.Add(newHistory);

            // SetScoreImages reads exactly four scores. That count holds because MouseSelection
            // only ends a turn once LimitReached is true.
            scoreImaging.SetScoreImages(currentScoreList);
            stepImaging.ResetState();

            BuildLevels(historyList);

            currentList = new List<Rituals>();
            currentScoreList = new List<ScoreType>();
        }
    }

    /// <summary>
    /// Discards the current turn's picks and step indicators but keeps the history and the master
    /// list.
    /// </summary>
    public void ResetLevel() {
        currentList =  new List<Rituals>();
        currentScoreList = new List<ScoreType>();
        stepImaging.ResetState();

    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Populates the master list.
    /// This is the list of the rituals the game expects to be done.
    /// </summary>
    void PopulateMasterList()
    {
        // Populate our list randomly
        for (int i = 0; i < MAX_RITUALS; i ++)
        {

            var temp = (Rituals)GetRandomValue();
            Debug.Log("MasterList Item: " + temp.ToString());
            masterList.Add(temp);
        }
    }

    public void StartButton()
    {
        Debug.Log("GameStarted");
        introCam.enabled = false;
        gameCam.enabled = true;
        // PopulateMasterList appends, so this relies on masterList being empty, as it is at first
        // and after ResetGame.
        PopulateMasterList();
    }

    public void WinGame()
    {
        ResetGame();
    }

    public void ResetGame()
    {
        Debug.Log("GameReset");
        introCam.enabled = true;
        gameCam.enabled = false;
        ResetLevel();
        historyList = new List<HistoryManager>();
        masterList = new List<Rituals>();
        ClearLevel();
        BuildStartLevel();
        // Puts the roof back at the height BuildRoof used, undoing every raise by BuildLevels.
        roof.transform.position = new Vector3(0, 3, 0);
    }

    int GetRandomValue()
    {
        // The int overload excludes its maximum, giving 0 to 6.
        int temp = UnityEngine.Random.Range(0, 7);
        
        if (!masterList.Contains((Rituals)temp))
            return temp;
        // Retries until it finds a value not yet in the master list. Four picks from seven values
        // always leave a free one.
        return GetRandomValue();
    }

    /// <summary>
    /// Each ritual starts as Wrong, becomes Almost if the master list holds it, and Correct if both
    /// lists put it at the same index. A missing ritual gives IndexOf -1 and never matches.
    /// Example: master [Pet, Coffee, Shower, Email] against picks [Coffee, Pet, Shower, TV] scores
    /// Almost, Almost, Correct, Wrong.
    /// </summary>
    void calculateScore()
    {
        foreach (Rituals r in currentList)
        {
            // The list is wrong by default
            ScoreType tempScoreType = ScoreType.Wrong;

            // Change to almost if inside of list
            // so that it will override wrong
            if (masterList.Contains(r))
                tempScoreType = ScoreType.Almost;

            // Change to correct if correct position
            // so that it will override almost
            if (masterList.IndexOf(r) == currentList.IndexOf(r))
                tempScoreType = ScoreType.Correct;
            
            currentScoreList.Add(tempScoreType);

            Debug.Log("calculateScore State: " + tempScoreType.ToString());
        }
    }

    bool isWinCondition()
    {
        int tempCorrectCount = 0;
        foreach (ScoreType s in currentScoreList)
        {
            if (s == ScoreType.Correct)
                tempCorrectCount ++;
        }

        // A win needs all four actions in their master positions.
        if (tempCorrectCount == MAX_RITUALS)
            return true;
        return false;
    }

    void BuildStartLevel() {
        // CreateLevel makes this new ground floor the current one.
        GameObject startLevel = Instantiate(startLevelPrefab, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0)) as GameObject;

        CreateLevel(startLevel);
    }

    void BuildLevels(List<HistoryManager> historyList) {
        // Destroys every BuildingFloor-tagged object, including the floor just played.
        ClearLevel();
        int tempIterator = 0;
        foreach (HistoryManager h in historyList) {

            // Older entries sit higher: with two entries, the first floor goes to y=8, the second
            // to y=4, and the start floor stays at 0.
            GameObject level = Instantiate(levelPrefab, new Vector3(0, (historyList.Count - tempIterator) * 4, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
            // History floors are only for display, so their ritual objects are made unclickable.
            level.GetComponent<DisableScripts>().DisableLevel();
            CreateLevel(level, h.scoreList);
            tempIterator ++;
        }
        // Each failed turn lifts the roof four units, from y=3 to 7, then 11.
        roof.transform.position += new Vector3(0, 4, 0);

        // Built last so that the references set by CreateLevel end up on the playable floor.
        BuildStartLevel();
    }

    void ClearLevel() {
        GameObject[] tempFloorObjects = GameObject.FindGameObjectsWithTag("BuildingFloor");
        foreach (GameObject GObject in tempFloorObjects)
        {
            Destroy(GObject);
        }
    }

    void CreateLevel(GameObject building) {
        scoreImaging = building.GetComponent<ScoreImaging>();
        stepImaging = building.GetComponent<StepImaging>();
    }

    /// <summary>
    /// Paints a history floor with its saved scores. The references it assigns are replaced by the
    /// later BuildStartLevel.
    /// </summary>
    void CreateLevel(GameObject building, List<ScoreType> scoreList) {
        scoreImaging = building.GetComponent<ScoreImaging>();
        stepImaging = building.GetComponent<StepImaging>();
        scoreImaging.SetScoreImages(scoreList);
    }

    void BuildRoof() {
        roof = Instantiate(roofPrefab, new Vector3(0, 3, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
    }
}
