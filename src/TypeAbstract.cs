/*
 * Turns Unity GUI key events into characters in the shared InputBuffer for a typing game page.
 * OnGUI runs once per event. In rome mode every printable KeyDown character is appended with its
 * Shift state. Otherwise a backslash character is decided by a flag set from the key event just
 * before it, so the same character can enter the buffer as 'ﾛ' or as '\\'. The buffer is cleared
 * on Start and when the page finishes showing, and Update refreshes it every frame. Both OnGUI and
 * Update do nothing while IsOK() is false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// ゲーム形式のベース,
/// </summary>
public class TypeAbstract : PageAbstract {

	public Keyboard m_Keyboard;                         // キーボード
    public Text[] m_DebugText;                          // デバッグ表示テキスト

    /// <summary>
    /// When true, OnGUI writes the details of each KeyDown to m_DebugText.
    /// </summary>
    protected bool m_bDEBUG;                            // デバッグ表示するか

    /// <summary>
    /// Set by the non-character key event that comes before a '\\' character; both flags are
    /// cleared after any printable character.
    /// </summary>
    bool m_bNextRO;             //直前に¥のキーを押していた
    bool m_bNextSlash; //直前に「/」のキーを押していた

    protected override void Start()
    {
        InputBuffer.Clear();
        base.Start();
    }

    protected override void OnShowComplete()
    {
        InputBuffer.Clear();
        base.OnShowComplete();
    }

    public override void OnGUI()
    {
        if( !IsOK() )
            return;
        
        Event e = Event.current;

        if (m_bDEBUG && e.type == EventType.KeyDown)
        {
            // Non-character events go to m_DebugText[0] and character events to m_DebugText[1], so
            // the array needs at least two entries.
            int nIndex = 0;
            if( C.IsPrint(e.character))
                nIndex = 1;

            StringBuilder text = new StringBuilder();
            text.Append("C.IsPrint(e.character) = " + C.IsPrint(e.character).ToString());
            text.Append("\ne.keyCode = " + e.keyCode.ToString());
            text.Append("\ne.functionKey) = " + e.functionKey.ToString());
            text.Append("\ne.keyCode.ToString() = " + e.keyCode.ToString());
            text.Append("\ne.character = " + e.character.ToString());
            m_DebugText[nIndex].text = text.ToString();
        }

        if (Global.rome)
        {
            if (e.type == EventType.KeyDown)
            {
                //KeyDownイベントから得られる文字情報が、ローマ字入力化されていました。。
                if (C.IsPrint(e.character))
                {
                    // The comparison is exact, so Shift held together with another modifier counts
                    // as unshifted.
                    bool bShift = e.modifiers == EventModifiers.Shift;
                    InputBuffer.Append(e.character, bShift);
                }
            }
        }
        else
        {
            if (e.type == EventType.KeyDown)
            {
                bool bShift = e.modifiers == EventModifiers.Shift ;

                //KeyDownイベントから得られる文字情報が、ローマ字入力化されていました。。
                if( C.IsPrint(e.character))
                {
                    // If neither flag is set, the backslash adds nothing to the buffer.
                    if (e.character == '\\')
                    {
                        if (m_bNextRO)
                            InputBuffer.Append('ﾛ', bShift);
                        if (m_bNextSlash)
                            InputBuffer.Append('\\', bShift);
                    }
                    else
                    {
                        InputBuffer.Append(e.character, bShift);
                    }
                    m_bNextRO = false;
                    m_bNextSlash = false;

                }
                else
                {
                    if(e.modifiers != EventModifiers.Shift)
                    {
                        // The functionKey flag or the keycode string "226" marks this key apart
                        // from the plain Backslash key; with Shift held, no flag is set.
                        if ((e.keyCode == KeyCode.Backslash && e.functionKey == true) || e.keyCode.ToString() == "226")
                        {
                            m_bNextRO = true;
                        }
                        else if (e.keyCode == KeyCode.Backslash)
                        {
                            m_bNextSlash = true;
                        }
                    }
                    // Shift+0 types no character: its key event adds '0', marked as shifted, for ｦ.
                    if( bShift && e.character == 0 && e.keyCode == KeyCode.Alpha0)
                    {
                        InputBuffer.Append('0', true);
                    }
                }
            }
        }
        base.OnGUI();
    }

    public override void Update()
    {
        if( !IsOK() )
            return;

        InputBuffer.Refresh();
        base.Update();
    }
}
