/*
 * Gives each player a persisted A/B test number. Awake reads the stored value from PlayerPrefs and
 * draws a random entry from availableNumbers when none is stored or an old one may be replaced.
 * The value is written back only when it changed.
 */
using UnityEngine; 
 
public class ABTest : SingletonObject<ABTest> 
{ 
    public int[] availableNumbers;
    public int currentNumber { get; private set; }
    public bool canRewriteOld = false;

    protected override void Awake()
    {
        base.Awake();
        currentNumber = PlayerPrefs.GetInt("abtest", 0);
        // With an empty list, whatever was stored is kept, even zero.
        if (availableNumbers.Length == 0)
        {
            return;
        }
        if (currentNumber == 0)
        {
            currentNumber = availableNumbers[Random.Range(0, availableNumbers.Length)];
            Debug.Log("ABtest set to " + currentNumber);
        }
        else if (canRewriteOld && currentNumber < availableNumbers[0])
        {
            currentNumber = availableNumbers[Random.Range(0, availableNumbers.Length)];
            Debug.Log("ABtest REset to " + currentNumber);
        }
        else
        {
            Debug.Log("ABtest loaded as " + currentNumber);
            return;
        }
        PlayerPrefs.SetInt("abtest", currentNumber);
    }
}
