/*
 * Shows the end-of-level results and pays out points. Update shows time, kills and score, each
 * scaled by a 0 to 100 fill value. AddMoney is called from the end-of-level area. It plays the end
 * animation, freezes time and grades style, time and kills against the LevelInfoStockage targets.
 * It then adds the score and bonuses to the Points and TotalPoints saved in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndLevelScreen : MonoBehaviour
{
    [SerializeField]
    PlayerManager manager;
    [Range(0f,100f)][SerializeField]
    float timeFillAmount;
    [SerializeField]
    Text timeText;
    [Range(0f, 100f)][SerializeField]
    float killFillAmount;
    [SerializeField]
    Text killText;
    [Range(0f, 100f)][SerializeField]
    float styleFillAmount;
    [SerializeField]
    Text styleText;
    [SerializeField]
    Text styleNote;
    [SerializeField]
    Text timeNote,killNote;
    [SerializeField]
    Text moneyGained;
    [SerializeField]
    Animator animator;
    void Update()
    {
        // Each displayed value is its total times fill/100. For example, a 120-second level with
        // timeFillAmount 50 shows 60.
        float totalTime =  manager.totalLevelTime * (timeFillAmount / 100);
        float totalKill= manager.killNumber * (killFillAmount / 100);
        float totalStyle = manager.currentScore * (styleFillAmount / 100);
        timeText.text = totalTime.ToString();
        killText.text = totalKill.ToString();
        styleText.text = totalStyle.ToString();

    }
    public void AddMoney()
    {
        // money starts at the current score, and the time and kill bonuses are added on top of it.
        float money = manager.currentScore;
        animator.Play("EndScreen");
        // A timeScale of 0 pauses gameplay time while the screen is shown.
        Time.timeScale = 0;
        LevelInfoStockage levelStockage = FindObjectOfType<LevelInfoStockage>();
        // Style is graded against 50 points per enemy. With 10 enemies, a score of 400 gives 0.8,
        // an A. A score of exactly 0 gives P.
        float percentageStyle = manager.currentScore / (levelStockage.enemyAmount* 50);
        if(percentageStyle >= 1f)
        {
            styleNote.text = "S";
        }
        else if(percentageStyle >= 0.8f)
        {
            styleNote.text = "A";
        }
        else if(percentageStyle >= 0.6f)
        {
            styleNote.text = "B";
        }
        else if (percentageStyle >= 0.4f)
        {
            styleNote.text = "C";
        }
        else if(percentageStyle >= 0.2f)
        {
            styleNote.text = "D";
        }
        else if(percentageStyle > 0f)
        {
            styleNote.text = "E";
        }
        else if(percentageStyle == 0f)
        {
            styleNote.text = "P";
        }
        //Pour le temps 
        
        int timeStep = Mathf.Min((int)manager.totalLevelTime / (int)levelStockage.timer, 5);
        // timeStep counts whole multiples of the target time, capped at 5. With a target of 60 and
        // a level time of 150, it is 150/60 = 2, a B.
        switch(timeStep)
        {
            case 0:
                timeNote.text = "S";
                break;
            case 1:
                timeNote.text = "A";
                break;
            case 2:
                timeNote.text = "B";
                break;
            case 3:
                timeNote.text = "C";
                break;
            case 4:
                timeNote.text = "D";
                break;
            case 5:
                timeNote.text = "E";
                break;
        }
        // The time bonus is (5 - timeStep) * 100: 500 at S, 300 at B and 0 at E.
        money += (6 - (timeStep + 1)) * 100;
        float percentageKill = manager.killNumber / levelStockage.enemyAmount;
        if(percentageKill >= 1f)
        {
            killNote.text = "S";
        }
        else if(percentageKill >= 0.8f)
        {
            killNote.text = "A";
        }
        else if(percentageKill >= 0.6f)
        {
            killNote.text = "B";
        }
        else if (percentageKill >= 0.40)
        {
            killNote.text = "C";
        }
        else if(percentageKill >= 0.20)
        {
            killNote.text = "D";
        }
        else if(percentageKill >= 0f)
        {
            killNote.text = "E";
        }
        
        // Any kill pays 10 per kill. With no kills, the grade becomes P and the bonus is 100 per
        // enemy in the level.
        if (percentageKill > 0f)
        {
            money += manager.killNumber* 10f;
            
        }
        else
        {
            killNote.text = "P";
            money += levelStockage.enemyAmount * 100;
        }
        // Both saved totals get the score plus money, and money already includes the score. The
        // label shows the same sum.
        float Pt = PlayerPrefs.GetFloat("Points", 0);
        float TP = PlayerPrefs.GetFloat("TotalPoints", 0);
        Pt += manager.currentScore + money;
        TP += manager.currentScore + money;
        moneyGained.text = "Total : +"+ (manager.currentScore + money);
        PlayerPrefs.SetFloat("Points", Pt);
        PlayerPrefs.SetFloat("TotalPoints", TP);
        
        
    }
    
}
