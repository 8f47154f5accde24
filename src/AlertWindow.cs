/*
 * Shows a modal alert: a static call builds the window from a prefab, pauses the game and turns
 * off the main UI's colliders. Button components inside the window later undo that and, for a
 * game-end alert, quit. The static fields carry the window and its type from the creating call to
 * those handlers.
 */
using UnityEngine;

public class AlertWindow : MonoBehaviour {
	public enum AlertType
	{
		Alert_Review = 0,
		Alert_GameEnd = 1
	}
	public static 	GameObject	m_alertobject;
	public static AlertType	m_alertype;
	// Use this for initialization
	void Start () {
		
	}
	
	void set_alerttype( AlertType type )
	{
		m_alertype = type;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// The type is set only after the window is built, and create_alertview alone leaves the
	/// previous type in place.
	/// </summary>
	public static void create_alertviewWithType( string msg, AlertType type )
	{
		create_alertview ( msg );
		m_alertype = type;
	}
	
	public static void create_alertview( string msg )
	{
		// main ui collider를 disable 시켜준다.
		GameObject mainui = GameObject.FindWithTag( "MainUI" );
		if(mainui != null)
			define.Instance.set_collider(mainui, false);
		
		// GameObject.Find below searches the whole scene by name, so it reaches the new window's
		// children only if no other active object shares those names.
		m_alertobject = Instantiate(Resources.Load( "prefabs/alertwindow")) as GameObject;
		// The game stays paused while the alert is open, and onClickNO sets the time scale back to
		// 1.
		Time.timeScale = 0;
		
		GameObject string_comment = GameObject.Find( "strComment" );
		if(string_comment != null)
		{
			UILabel label = string_comment.GetComponent<UILabel>();
			if(label != null)
			{
				label.text = msg;
			}
		}
		
		// Panel - AlertWindow
		GameObject panel = GameObject.Find( "Panel - AlertWindow" );
		if(panel != null)
		{
			UIPanel ui_panel= panel.GetComponent<UIPanel>();
			{
				if(ui_panel != null)
				{
					// Scales the panel by the screen-to-480x320 ratios so the layout fits the
					// current screen.
					ui_panel.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1);	
				}
			}
		}
	}
	
	void onClickYES()
	{
		// Closing first re-enables the main UI and resumes time. A game-end choice then pauses
		// again and quits.
		onClickNO();
		
		if(m_alertype == AlertType.Alert_Review)
		{

		}
		else
			if(m_alertype == AlertType.Alert_GameEnd)
		{
			Time.timeScale = 0;
			Application.Quit();
		}
	}
	
	void onClickNO()
	{
		GameObject mainui = GameObject.FindWithTag( "MainUI" );
		
		if(mainui != null)
		{
			define.Instance.set_collider(mainui, true);
		}
		
		Time.timeScale = 1;
		DestroyImmediate( m_alertobject );
	}
	
	void OnClick () 
	{
		// Clicks are ignored while a fade is running.
		if (AutoFade.Instance.m_Fading)
			return;
			
		if(this.name.CompareTo( "butAlertYES" ) == 0)
		{
			onClickYES();
		}
		else
			if(this.name.CompareTo( "butAlertNO" ) == 0)
		{
			onClickNO();
		}
	}
	
	void OnPress()
	{
		if (AutoFade.Instance.m_Fading)
			return;
	}
	
	void OnActivate()
	{
		if (AutoFade.Instance.m_Fading)
			return;			
	}
}
