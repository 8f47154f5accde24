/*
 * Forwards NGUI button events, keyed by the button's GameObject name, to the object named Player
 * and to the object tagged GameState through SendMessage. It also turns sprite animation end
 * events into state messages on the GameState object. Every input handler does nothing while
 * AutoFade is fading.
 */
using UnityEngine;
using EasyMotion2D;

public class GameButtonClick : MonoBehaviour {
  private GameObject m_player;
  private GameObject m_sender;
  private bool m_isdown;
  private UICheckbox m_checked;
  
  public bool m_ischeckbutton;

	// Use this for initialization
	void Start () {
    m_player = GameObject.Find("Player");
    m_sender = GameObject.FindWithTag("GameState");

    // Check buttons start from the saved options matched by name; any other name leaves the
    // checkbox as it is.
    if(m_ischeckbutton) {
      m_checked = GetComponent<UICheckbox>();
      if(name.CompareTo("butMusic") == 0) {
        m_checked.isChecked = define._enablemusic;
      }
      if(name.CompareTo("butSound") == 0) {
        m_checked.isChecked = define._enablesound;
      }
      if(name.CompareTo("butVibrate") == 0) {
        m_checked.isChecked = define._viarate > 0? true : false;
      }

    }
	}

  void Update() {
    // Clearing the flag when there are no touches re-arms OnPress, which otherwise sends its down
    // message only once until OnClick runs.
    if(Input.touchCount == 0) {
      m_isdown = false;
    }
  }

  void OnClick() {
    if(AutoFade.Instance.m_Fading) return;

    m_isdown = false;

    if(m_player != null) {
      m_player.SendMessage("OnClickButtonUp", name, SendMessageOptions.DontRequireReceiver);
    }
		if(m_sender != null) {
			m_sender.SendMessage("OnClickButtonUp", name, SendMessageOptions.DontRequireReceiver);
		}
	}

  void OnPress()
  {
    if(AutoFade.Instance.m_Fading) return;

    if(!m_isdown) {
      m_isdown = true;
      
      if(m_player != null) {
        m_player.SendMessage("OnClickButtonDown", name, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  void OnActivate()
  {
    if(AutoFade.Instance.m_Fading) return;

    if(m_checked != null && m_sender != null) {
      // Passes the checkbox itself so the receiver can read its new state.
      m_sender.SendMessage( "OnActivate", m_checked, SendMessageOptions.DontRequireReceiver);
    }
  }

  /// <summary>
  /// Each of the three End handlers maps the end of one animation to one GameState message.
  /// </summary>
  void EndClear(SpriteAnimationEvent evt)
  {
    if(m_sender != null) {
      m_sender.SendMessage("set_clear", SendMessageOptions.DontRequireReceiver);
    }
  }

  void EndGameOver(SpriteAnimationEvent evt)
  {
    if(m_sender != null) {
      m_sender.SendMessage("set_gameover", SendMessageOptions.DontRequireReceiver);
    }
  }

  void EndWarning(SpriteAnimationEvent evt)
  {
    if(m_sender != null) {
      m_sender.SendMessage("set_rushtime", SendMessageOptions.DontRequireReceiver);
    }
  }
}
