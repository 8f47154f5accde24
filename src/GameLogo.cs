/*
 * Plays the opening sound and, 3.4 seconds later, loads scene 1 through AutoFade; when a logo
 * object is held, it is shown for four seconds before the sound plays.
 */
using UnityEngine;

public class GameLogo : GameBasic {
  public AudioClip[] m_snd;
  public UIPanel m_panel;

  private float m_timer;

  private GameObject m_logo;

  private int m_state;

	// Use this for initialization

  void Awake() {
    define.Instance.read_option();
  }

	void Start () {
    m_panel.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1);
  }
	
	// Update is called once per frame
	void Update () {
    float prev_timer = m_timer;
    m_timer += Time.smoothDeltaTime;

    if(m_state == 0) {
      if(m_logo != null) {
        // Comparing the previous and current time makes each threshold fire on one frame only.
        if(prev_timer < 4.0f && m_timer >= 4.0f) {
          define.Instance.PlayWave(audio, m_snd[0]);
          m_logo.active = false;
          m_timer = 0;
          m_state = 1;
        }
      } else {
        // Without a logo the timer is not reset, so the 3.4 seconds count from scene start.
        m_state = 1;
        define.Instance.PlayWave(audio, m_snd[0]);
      }
    } else if(m_state == 1) {
      if(prev_timer < 3.4f && m_timer >= 3.4f) {
        m_state = 2;
        AutoFade.LoadLevel(1, 1.5f, 1.5f, Color.black);
      }

    }
  }

  public override void GUIGameEndMode_Destory() {
  }

  public override void did_fade_end() {
    Debug.Log("did_fade_end : GameLogo");
  }
}
