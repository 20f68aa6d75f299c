/*
 * Makes the input field handle key events in batches. On each selected frame, it drains the whole
 * IMGUI event queue into a list. When the list has an odd size with a Layout event at either end
 * and the two halves of the remaining events carry the same characters, the second half is
 * dropped. Only key-down events and SelectAll commands then reach the field's own editing. A late
 * update cuts the text at its first newline and moves the caret to the end, which keeps the field
 * on one line.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;


public class MyInputField : InputField
{
    /// <summary>
    /// Scratch event that Event.PopEvent fills. Each popped event is copied into m_List, so
    /// refilling this object on the next pop does not change the entries already listed.
    /// </summary>
    private Event m_Event = new Event();
    List<Event> m_List = new List<Event>();

    override public void OnUpdateSelected(BaseEventData eventData)
    {
        // An unfocused field leaves the queue as it is and does not mark eventData as used.
        if (!isFocused)
            return;

        Event evt = Event.current;

        if (evt != null && evt.isKey)
        {
            if(evt.type ==  EventType.KeyDown)
            {
                Debug.Log("Event.current.character = " + Event.current.character);
            }
        }
        
        m_List.Clear();
        //이벤트 받아들이기 
        while (Event.PopEvent(m_Event))
        {
            m_List.Add(new Event(m_Event));
        }

        //레이아웃 이벤트 위치 찾기 
        int idxFirstUni = m_List.FindIndex(item => item.type == EventType.Layout);

        //레이아웃 이벤트가 첫번째 요소이거나 마지막 요소일 때
        if (idxFirstUni == 0 || idxFirstUni == (m_List.Count - 1))
        {
            //총 이벤트 개수가 홀수개일 떄 , 즉 문제 상황 
            if (((m_List.Count - 1) % 2) == 0)
            {
                //한글이 키다운 , 키업 이신 상황에서 둘다 키와 값이 동일할 경우. 
                int nHalfCnt = (m_List.Count - 1) / 2;
                // With [Layout, A, B, A, B], Count is 5, nHalfCnt is 2 and nStartIdx is 1. Entries
                // 1 and 2 are compared with 3 and 4, and if they match, RemoveRange(3, 2) leaves
                // [Layout, A, B]. With Layout last, [A, B, A, B, Layout] keeps [A, B, Layout]. An
                // empty list gives -1 from FindIndex, which equals Count - 1, but -1 % 2 is -1, so
                // nothing is removed.
                if(nHalfCnt > 0)
                {
                    //만약 레이아웃이 0번째에 있다면  넘어가주세용
                    int nStartIdx = 0;
                    if(idxFirstUni == 0)
                    {
                        nStartIdx = 1;
                    }

                    //한글 조합상태일 때 
                    bool bCharSame = true;
                    for (int i = 0; i < nHalfCnt; i++)
                    {
                        if (m_List[nStartIdx + i].character != m_List[nStartIdx + nHalfCnt + i].character)
                        {
                            bCharSame = false;
                            break;
                        }
                    }

                    if(bCharSame)
                    {
                        //뒤에놈들 개수만큼 지워버리기 
                        m_List.RemoveRange(nStartIdx + nHalfCnt, nHalfCnt);
                    }
                }
               
            }
        }

        bool consumedEvent = false;
        for (int i = 0; i < m_List.Count; i++)
        {
            // m_Event now refers to a copied list entry, and the next frame's PopEvent refills
            // that object as the scratch event.
            m_Event = m_List[i];

            if (m_Event.rawType == EventType.KeyDown)
            {
                
                consumedEvent = true;
                // When an edit reports Finish, the field is deactivated and the break skips all
                // remaining listed events.
                if (KeyPressed(m_Event) == EditState.Finish)
                {
                    DeactivateInputField();
                    break;
                }
            }

            //Cut와 Copy 명령 남용 방지 
            switch (m_Event.type)
            {
                case EventType.ValidateCommand:
                case EventType.ExecuteCommand:
                    switch (m_Event.commandName)
                    {
                        case "SelectAll":
                            SelectAll();
                            consumedEvent = true;
                            break;
                    }
                    break;
            }
        }

        if (consumedEvent)
            UpdateLabel();

        eventData.Use();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // For example, the text "abc\ndef" becomes "abc", and both the caret and the selection
        // anchor move to 3.
        if (m_Text.IndexOf('\n') >= 0)
        {
            string[] str = m_Text.Split('\n');
            m_Text = str[0];

            int pos = m_Text.Length;
            caretSelectPositionInternal = pos;
            caretPositionInternal = pos;
            UpdateLabel();
        }
    }
}
