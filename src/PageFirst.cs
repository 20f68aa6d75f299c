/*
 * A settings page whose two sound toggles and two preset toggles write straight into the shared
 * User record from m_Touch and save it after each change, and whose Next action (button or Return
 * key) hands control to m_Touch.FirstNext at most once. The sound handlers do nothing until
 * m_bStart is set, while the preset handler still applies and saves before that, skipping only its
 * sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PageFirst : PageAbstract
{
    public Toggle[] m_Sound = new Toggle[2];
    public Toggle[] m_Toggle = new Toggle[2];

    bool m_bAlready;

    public void OnChangeBgm()
    {
        if (!m_bStart) return;
        User user = m_Touch.GetUser();
        user.m_bBgm = m_Sound[0].isOn;
        m_Touch.SaveUser();
    }

    public void OnChangeSE()
    {
        if (!m_bStart) return;
        User user = m_Touch.GetUser();
        user.m_bSE = m_Sound[1].isOn;
        m_Touch.SaveUser();
    }

    /// <summary>
    /// In a toggle group the toggle turning off also raises an event; only the one turning on
    /// applies its preset, so each switch writes the user once.
    /// </summary>
    public void OnToggleChanged(int number)
    {
        if (!m_Toggle[number].isOn) return;
        if(m_bStart)
        {
            m_Touch.PlaySE(SE_IDX.OK);
        }
        SetUser(number);
        m_Touch.SaveUser();
    }

    /// <summary>
    /// Preset 0 writes 0 to every listed m_nConfig entry and turns both simple flags on; any other
    /// number writes 2 or 1 to the same entries and turns them off.
    /// </summary>
    private void SetUser( int number )
    {
        User user = m_Touch.GetUser();
        if( number == 0 )
        {
            user.m_nConfig[0][2] = 0;
            user.m_nConfig[1][2] = 0;
            user.m_nConfig[2][2] = 0;
            user.m_nConfig[0][1] = 0;
            user.m_nConfig[1][1] = 0;
            user.m_nConfig[2][1] = 0;
            user.m_nConfig[0][0] = 0;
            user.m_nConfig[1][0] = 0;
            user.m_nConfig[3][2] = 0;
            user.m_nConfig[4][2] = 0;
            user.m_nConfig[5][2] = 0;
            user.m_nConfig[6][2] = 0;
            user.m_nConfig[7][0] = 0;
            user.m_bSimpleItem = true;
            user.m_bSimpleClear = true;
        }
        else
        {
            user.m_nConfig[0][2] = 2;
            user.m_nConfig[1][2] = 2;
            user.m_nConfig[2][2] = 2;
            user.m_nConfig[0][1] = 2;
            user.m_nConfig[1][1] = 2;
            user.m_nConfig[2][1] = 2;
            user.m_nConfig[0][0] = 1;
            user.m_nConfig[1][0] = 1;
            user.m_nConfig[3][2] = 2;
            user.m_nConfig[4][2] = 2;
            user.m_nConfig[5][2] = 2;
            user.m_nConfig[6][2] = 2;
            user.m_nConfig[7][0] = 1;
            user.m_bSimpleItem = false;
            user.m_bSimpleClear = false;
        }
    }

    /// <summary>
    /// m_bAlready makes this one-shot, but it is set only after the transition and front-page
    /// checks pass, so a press rejected by them can be retried.
    /// </summary>
    public void OnNext()
    {
        if (m_bAlready) return;
        if (m_bTransition) return;
        if (!m_Touch.IsFrontPage(this)) return;

        m_Touch.PlaySE(SE_IDX.OK);
        m_bAlready = true;
        m_Touch.FirstNext(this);
    }

    override public void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnNext();
        }
    }
}
