using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a boss health bar whose orange trail eases down after the real bar, and removes the bar
/// once the boss is dead and the trail has emptied.
/// </summary>
public class BossHpBarManager : MonoBehaviour
{
    [SerializeField] private Image orangeHpBar;
    [SerializeField] private Image hpBar;
    [SerializeField] private EnemyManager boss;
    [SerializeField] private Text bossName;
    float bossMaxhp;

    private void Start()
    {
        bossMaxhp = boss.GetHp();
        bossName.text = boss.name;

    }

    void Update()
    {
        // Shrinks the gap by 4 times deltaTime each frame, about 6.7% at 60 fps.
        orangeHpBar.fillAmount -= (orangeHpBar.fillAmount - hpBar.fillAmount) * Time.deltaTime*4;

        hpBar.fillAmount = boss.GetHp() / bossMaxhp;

        if (orangeHpBar.fillAmount <= 0.01f && boss.GetHp() <= 0)
        {
            Destroy(gameObject);
        }

    }
}
