/*
 * Receives the SendMessage commands raised by the Utage ADV engine on this object and routes them
 * by name to the tutorial page component beside it. Each page command does nothing when the object
 * has no PageAbstract.
 */
using UnityEngine;
using Utage;

/// <summary>
/// ADVのメッセージ関係を受け取るサンプル
/// </summary>
[AddComponentMenu("Utage/ADV/UtageRecieveMessage")]
public class UtageRecieveMessage : MonoBehaviour
{
	public AdvEngine engine;
	
	// Use this for initialization
	void Awake()
	{
	}

	void OnDoCommand( AdvCommandSendMessage command)
	{
        PageTuto page;
        switch (command.Name)
        {
            case "StartType":
                {
                    int nType, nNext;
                    // int.Parse throws on non-numeric arguments. Arg2 is the type and Arg3 the
                    // next step passed to StartType.
                    nType = int.Parse(command.Arg2);
                    nNext = int.Parse(command.Arg3);
                    Debug.Log("type = " + nType + ", next = " + nNext);

                    // The cast throws if the PageAbstract found is not a PageTuto. A missing
                    // component stays null and is skipped.
                    page = (PageTuto)gameObject.GetComponent<PageAbstract>();
                    if (page != null)
                    {
                        page.StartType(nType, nNext);
                    }
                }
                break;
            case "EraseTutoText":
                page = (PageTuto)gameObject.GetComponent<PageAbstract>();
                if (page != null)
                {
                    page.EraseText();
                }
                break;
            case "Clear":
                page = (PageTuto)gameObject.GetComponent<PageAbstract>();
                if (page != null)
                {
                    page.Clear();
                }
                break;
            case "End":
                page = (PageTuto)gameObject.GetComponent<PageAbstract>();
                if (page != null)
                {
                    page.State = 3;
                }
                break;
            case "DebugLog":
                DebugLog(command);
                break;
            default:
                Debug.Log("Unknown Message:" + command.Name);
                break;
        }
	}

	void OnWait(AdvCommandSendMessage command)
	{
		// Only a command named "InputFileld" keeps the script waiting; all others continue at
		// once.
		if( command.Name != "InputFileld" )command.IsWait = false;
	}

	/// <summary>
	/// デバッグログの出力
	/// </summary>
	void DebugLog( AdvCommandSendMessage command)
	{
        Debug.Log(command.Arg2);
    }
}
