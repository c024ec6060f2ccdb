/*
 * Forwards the analytics packets queued in SavedGameData to Google Analytics, and logs a screen
 * view when the level select starts. Each frame, Update keeps taking packets until it gets one
 * whose indexType is -1. It sends each packet to a GA_ method chosen by indexType 1 to 7. Each of
 * those methods builds a category, an action and a label string and logs one event with value 1.
 */
using UnityEngine;

public class AnalyticsLevelSelect : MonoBehaviour {
    public GoogleAnalyticsV3 googleAnalytics;

    void Start() {
        googleAnalytics.LogScreen("Level select.");
    }

    void Update () {
        // Every pending packet is sent in the same frame. The loop ends only when
        // getNextAnalyticsPacket returns indexType -1.
        while (true) 
        {
            AnalyticsData d = SavedGameData.getNextAnalyticsPacket();
            if (d.indexType != -1)
            {
                switch (d.indexType)
                {
                    case 1:
                        GA_CompletedLevel(d.value1);
                        break;
                    case 2:
                        GA_BoughtItem(d.value1);
                        break;
                    case 3:
                        GA_CollectedTreasure(d.value1, d.value2);
                        break;
                    case 4:
                        GA_QualityHasChanged(d.value1, d.value2);
                        break;
                    case 5:
                        GA_VinylWon(d.value1, d.value2);
                        break;
                    case 6:
                        GA_DifficultyChanged(d.value1, d.value2);
                        break;
                    case 7:
                        GA_Ahoy(d.value1);
                        break;
                    // An unknown type is logged and dropped, and the loop goes on to the next
                    // packet.
                    default:
                        Debug.Log("Unknown Analytics packet!");
                        break;
                }
            }
            else
                break;
        }
	}

    public void GA_CompletedLevel(int levelIndex)
    {
        // For level 3 this sends action "CL:3" and label "Level(DUP):3".
        googleAnalytics.LogEvent("1. Levels", "CL:" + levelIndex.ToString(), "Level(DUP):" + levelIndex.ToString(), 1);
    }

    public void GA_Ahoy(int levIndex)
    {
        // levIndex is concatenated directly, which gives the same text as calling ToString.
        googleAnalytics.LogEvent("7. AHOY!", "Name:" + levIndex, "Name(DUP):" + levIndex, 1);
    }

    public void GA_DifficultyChanged(int levelIndex, int option)
    {
        googleAnalytics.LogEvent("6. Difficulty", "DCLI:" + levelIndex.ToString(), "OptionDC:" + option.ToString(), 1);
    }

    public void GA_VinylWon(int levelIndex, int rating)
    {
        googleAnalytics.LogEvent("5. Vinyl", "WL:" + levelIndex.ToString(), "Rating:" + rating.ToString(), 1);
    }

    /// <summary>
    /// Case 4 passes value1 as option and value2 as levelIndex. So a packet with values 2 and 7
    /// logs action "CQLI:7" and label "Option:2".
    /// </summary>
    public void GA_QualityHasChanged(int option, int levelIndex)
    {
        googleAnalytics.LogEvent("2. Changed Quality", "CQLI:" + levelIndex.ToString(), "Option:" + option.ToString(), 1);
    }

    public void GA_BoughtItem(int index)
    {
        googleAnalytics.LogEvent("3. Shop", "BI:" + index.ToString(), "BI(DUP):" + index.ToString(), 1);
    }

    public void GA_CollectedTreasure(int levelIndex, int treasureIndex)
    {
        googleAnalytics.LogEvent("4. Collected Treasure", "CTLI:" + levelIndex.ToString(), "Treasure:" + treasureIndex.ToString(), 1);
    }
}
