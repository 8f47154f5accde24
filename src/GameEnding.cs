/*
 * Plays the ending slideshow and then loads scene 1. Start also prepares the next run: when
 * define._hard is 0 it switches hard mode on from stage 0 and clears GameRuns.m_regens, otherwise
 * it sets stage 49, and both cases save. Update steps through a timer-driven sequence. Each step
 * waits four seconds and then starts a fade, and the wait timer stays frozen while the fade runs.
 */
using UnityEngine;

public class GameEnding : GameBasic {
  public UISprite[] m_ending;
  public UISprite m_endtext;
  public UILabel m_txtHardmode;
  public UIPanel m_panel;

  public AudioSource m_bgm;

  private int m_step;

  private float m_timer;

  private float m_alpha_timer;
  private float m_maxalpha_time;

  private int m_prevHardmode;

  void OnApplicationFocus(bool focus) {
    if(focus) {
      Screen.SetResolution(define.screenwidth, define.screenheight, true);
      Screen.fullScreen = true;
    }
  }

  void Awake() {
    define.Instance.read_option();
  }

	void Start () {
    define.Instance.PlayBGM(m_bgm);

    m_panel.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1);

    m_ending[1].alpha = 0.0f;
    m_ending[2].alpha = 0.0f;
    m_ending[3].alpha = 0.0f;
    m_ending[4].alpha = 0.0f;
    m_endtext.alpha = 0.0f;

    m_prevHardmode = define._hard;

    if(define._hard == 0) {
      // retry with hard mode
      define._hard = 1;
      define._stageno = 0;
      GameRuns.m_regens.Clear();
    } else {
      define._stageno = 49;
    }

    define.Instance.save_information();
	}
	
	// Update is called once per frame
	void Update () {
    if(m_step > 6) {
      return;
    }

    if(m_alpha_timer > 0.0f) {
      m_alpha_timer -= Time.smoothDeltaTime;
      if(m_alpha_timer <= 0.0f) {
        m_alpha_timer = 0.0f;

        m_timer = 0.0f;
      }

      if(m_step < 5) {
        // The fade ratio runs from 1 to 0, so over four seconds the previous image goes from alpha
        // 1 to 0 while the newly activated one goes from 0 to 1.
        m_ending[m_step - 1].alpha = Mathf.Lerp(0.0f, 1.0f, m_alpha_timer / m_maxalpha_time);
        m_ending[m_step].alpha = Mathf.Lerp(1.0f, 0.0f, m_alpha_timer / m_maxalpha_time);
      } else if(m_step == 5) {
        m_endtext.alpha = Mathf.Lerp(1.0f, 0.0f, m_alpha_timer / m_maxalpha_time);
      }
    } else {
      // The wait is reset only when a fade ends, so a step that starts no fade advances again on
      // the next frame. With hard mode already on, step 6 therefore falls straight through to the
      // level load.
      m_timer += Time.smoothDeltaTime;
      if(m_timer > 4.0f) {
        m_step ++;

        if(m_step > 6) {
          AutoFade.LoadLevel(1, 1.5f, 1.5f, Color.black);
        } else if(m_step == 5) {
          m_alpha_timer = m_maxalpha_time = 2.0f;
          m_endtext.gameObject.active = true;
        } else if(m_step == 6) {
          if(m_prevHardmode == 0) {
            NGUITools.SetActive(m_ending[5].gameObject, true);
            NGUITools.SetActive(m_txtHardmode.gameObject, true);
            m_alpha_timer = m_maxalpha_time = 2.0f;
          }
        } else {
          m_alpha_timer = m_maxalpha_time = 4.0f;

          m_ending[m_step].gameObject.active = true;
        }
      }
    }
  }

  public override void GUIGameEndMode_Destory() {
  }

  public override void did_fade_end() {
  }

  void OnClickButtonUp(string type) {
  }

  void OnClickButtonDown(string type) {
  }

  void OnActivate(UICheckbox check) {
  }
}
