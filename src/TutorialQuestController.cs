/*
 * Runs the tutorial's quest star panel. Start shows the quest screen for 5 s, then moves the star
 * panel up and starts the first tutorial message. Each AddStar flies a star sprite to the next
 * empty slot and counts it; the hard-currency reward shown is the star count plus one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuestController : MonoBehaviour {
    public static TutorialQuestController Instance;

    public GameObject StartQuestScreen;
    public GameObject StarPanel;
    public Image[] Stars;
    public GameObject QuestText;
    public Sprite StarIcon;
    private int StarCount;
    public AudioClip AddStarSound;

    public GameObject QuestLeftPanel;
    public Image QuestLeftPanelStar;
    public Text QuestLeftPanelText;

    public GameObject PanelForHide;
    public GameObject MovingStar;
    public Text HardCount;
    public Image HardIcon;


    private float AddStarDelay = 2f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(WaitAndHide(5f));
    }

    /// <summary>
    /// With 3 stars the reward is 4; with none it is 1.
    /// </summary>
    public int GetHardReward()
    {
        return StarCount + 1;
    }

    IEnumerator WaitAndHide(float time)
    {
        yield return new WaitForSeconds(time);
        StarPanel.transform.localPosition += Vector3.up * 250;
        QuestText.SetActive(false);
        MessageController.Instance.ShowMessage();
    }

    public void AddStar()
    {
       
        Debug.Log("AddStar");
        if (AddStarSound != null)
            SingletonObject<SoundManager>.Instance.PlayOneSound(AddStarSound);

        PanelForHide.SetActive(false);

        MovingStar.SetActive(true);
        var StarGOStartPos = MovingStar.transform.position;
        // The slot is captured before StarCount grows, so the delayed callback fills this call's
        // slot even if AddStar runs again meanwhile.
        iTween.MoveTo(MovingStar, Stars[StarCount].transform.position, AddStarDelay);
        var img = Stars[StarCount];
        // Runs 0.1 s after the 2 s flight ends: sets the star icon, puts the moving star back at
        // its start, and shrinks the slot from 1.3x to normal scale.
        this.Invoke(() => {
            img.sprite = StarIcon;
            MovingStar.transform.position = StarGOStartPos;
            MovingStar.SetActive(false);

            img.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            LeanTween.scale(img.gameObject, new Vector3(1, 1, 1), 0.3f);
        
    },
        AddStarDelay + 0.1f); 
        StarCount++;
        HardCount.text = "x" + (StarCount + 1).ToString();
    }
}
