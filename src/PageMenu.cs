/*
 * Fills three summary fields (achievement percent, speed score, power) and, next to each one, how
 * much it has risen above the matching value in user.m_nRankingData. RefreshData runs on Start and
 * again on every Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageMenu : PageAbstract {

	public Text[] m_Data;

    public Text[] m_Up;

	protected override void Start() {

        RefreshData();
        
		base.Start();
	}

    protected override void Refresh() {
        RefreshData();
    }

    public void OnHomePage() {
        if( IsOK() == false)  return;
        
        m_Touch.Link( "http://lesson-home.example");
    }

    void RefreshData() {
        var user = m_Touch.GetUser();
        var nScore = user.m_SpeedData[ 0].nScore;

        m_Touch.CheckAchieve();

        // The achievement value is in tenths of a percent. Example: 523 shows as 52.3％; ranking
        // entry 0 is scaled the same way.
        float fAchievePer = m_Touch.GetAchievePer() / 10f;
        var nPower = m_Touch.GetPower();

        m_Data[ 0].text = fAchievePer.ToString("f1") + "％";
        m_Data[ 1].text = nScore.ToString();
        m_Data[ 2].text = nPower.ToString();

        var fUp1 = fAchievePer - user.m_nRankingData[ 0] / 10f;
        var nUp2 = nScore - user.m_nRankingData[ 1];
        var nUp3 = nPower - user.m_nRankingData[ 2];

        // Arrows are cleared first, so a stat that did not rise shows nothing.
        for( var i = 0; i < 3; i++)  m_Up[ i].text = "";

        // The 0.1 threshold matches the one-decimal display, so a rise that would print as 0.0 is
        // hidden.
        if( fUp1 >= 0.1) {
            m_Up[ 0].text = "↑" + fUp1.ToString("f1") + "％";
        }
        if(
            nUp2 > 0
        ) {
            m_Up[ 1].text = "↑" + nUp2;
        }
        if(
            nUp3 > 0
        ) {
            m_Up[ 2].text = "↑" + nUp3;
        }        
    }
}
