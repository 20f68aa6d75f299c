/*
 * Message-window manager for the tutorial that replaces the base update. While the tutorial page's
 * yes/no prompt is up, all input is ignored. Otherwise Return, or a click not over the page's
 * button, advances via OnInput, and then the text keeps appearing character by character while the
 * window is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using My;

namespace Utage
{
public class MyAdvUguiManager : AdvUguiManager
{
	public PageTuto m_PageTuto;
	/// <summary>
	/// Empty override, so tapping does nothing here.
	/// </summary>
	protected override void OnTapCloseWindow()
	{
	}
	
	protected override void Update()
	{
		// && binds before ||, so Return alone counts; the value is computed before the early
		// returns.
		bool inputToNext = this.Engine.Config.IsMouseWheelSendMessage && InputUtil.IsInputScrollWheelDown() || InputUtil.IsInputKeyboadReturnDown();
		if( m_PageTuto.Yesno == true )
		{
			return;
		}

		if( Input.GetKeyDown( KeyCode.Return ) == true )
		{
			OnInput( null );
		}
		if( Input.GetMouseButtonDown( 0 ) == true )
		{
			// Hideボタンの上にいる　内容が隠れてしまうと操作できない
			if( m_PageTuto.IsButtonOver() == true )
			{
				return;
			}
			OnInput( null );
		}

		if (Status != UiStatus.Default)
		{
			return;
		}
		//ウィンドウ表示中
		if (IsShowingMessageWindow)
		{
			//原稿が一杯になってないときは一文字ずつ表示
				Engine.Page.UpdateText();
		}
		//入力待ち中
		if (IsShowingMessageWindow || Engine.SelectionManager.IsWaitInput)
		{
			if (disableMouseWheelBackLog || !InputUtil.IsInputScrollWheelUp())
			{
				return;
			}
		}
		else if( inputToNext == true )
		{
			IsInputTrig = false;
		}
	}
}
}
