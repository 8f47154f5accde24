/*
 * Runs the prologue as captioned slides separated by fades through black, then marks the prologue
 * as seen, saves and loads scene 7; a skip button does the same at once. Each slide shows for four
 * seconds while m_timer runs. Then m_timer_black drives a 2.5 second fade to black, and when it
 * ends the step advances, the slide and text change, and a second fade returns from black. Going
 * from step 3 to step 4 changes only the text, with no fade.
 */
using UnityEngine;

public class GamePrologue : GameBasic {
  private const float m_maxblack_time = 2.5f;

  public UIPanel m_panel;

  public UISprite[] m_sprite;
  public UILabel m_text;

  public UISprite m_blackfade;
  public UISprite m_blackscreen;

  public AudioSource m_bgm;

  public AudioClip[] m_snd;

  private int m_step;

  /// <summary>
  /// 0 while fading to black, 1 while fading back in.
  /// </summary>
  private int m_fadetype;
  private float m_timer;

  private float m_timer_black;



  void OnApplicationFocus(bool focus) {
  }

	// Use this for initialization
	void Start () {
    define.Instance.PlayBGM(m_bgm);

    m_panel.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1);

    m_blackfade.alpha = 0;
    m_blackfade.gameObject.active = true;

    m_text.text = "One day... Alice goes to the wonderland\nby following a strange rabbit.";
	}
	
	// Update is called once per frame
  void Update() {
    if(m_step >= 7) {
      return;
    }

    // While a fade runs, m_timer stays at zero, so the four-second display time only counts
    // between fades.
    if(m_timer_black > 0) {
      m_timer_black -= Time.smoothDeltaTime;
      if(m_timer_black <= 0) {
        m_timer_black = 0;
        if(m_fadetype == 0) {         
          m_timer_black = m_maxblack_time;
          m_fadetype = 1;
          
          m_step ++;

          if(m_step == 1) {
            m_sprite[0].gameObject.active = false;
            m_sprite[1].gameObject.active = true;
            m_text.text = "This is the place of dream created by peculiar\nimagination of Alice.";
          } else if(m_step == 2) {
            m_blackscreen.gameObject.active = true;
            m_sprite[1].gameObject.active = false;
            m_text.text = "However, someone was unpleasant about\nthe existence of Alice...";
          } else if(m_step == 3) {
            m_blackscreen.gameObject.active = false;
            m_sprite[2].gameObject.active = true;
            m_text.text = "It is the fearful ruler of the wonderland,\nthe heart queen!";            
          } else if(m_step == 5) {
            m_sprite[3].gameObject.active = true;
            m_sprite[2].gameObject.active = false;
            m_text.text = "Therefore, she send her powerful\ntroops to eliminate Alice.";
          } else if(m_step == 6) {
            m_blackscreen.gameObject.active = true;
            m_sprite[3].gameObject.active = false;
            m_text.text = "The army of heart queen will arrive soon.\nLet's prepare the battle before a\nfull-fledged battle begins.";
          } else if(m_step == 7) {
            define._prologue = 1;
            define.Instance.save_information();
            AutoFade.Instance.start_loading();
            AutoFade.LoadLevel(7, 1.5f, 1.5f, Color.black);
          }
          return;
        }
      }

      if(m_fadetype == 0) {
        // The ratio goes from 1 to 0 as the timer runs out, so type 0 takes black from alpha 0 to
        // 1 and type 1 takes it back from 1 to 0.
        m_blackfade.alpha = Mathf.Lerp(1.0f, 0.0f, m_timer_black / m_maxblack_time);
      } else {
        m_blackfade.alpha = Mathf.Lerp(0.0f, 1.0f, m_timer_black / m_maxblack_time);
      }

    } else if(m_step < 7) {

      m_timer += Time.smoothDeltaTime;
      if(m_timer > 4.0f) {
        m_timer = 0.0f;
        
        m_timer_black = m_maxblack_time;
        m_fadetype = 0;

        // Step 3 goes to step 4 by a text change alone. Step 4 has no case in the chain above, so
        // the next fade leads straight to step 5.
        if(m_step == 3) {
          m_step = 4;
          m_timer_black = 0;
          m_text.text = "Because she thought she only can\nbe the genuine ruler of the wonderland\nby eliminating Alice.";
        }
      }
    }
  }

  void onClickSkip() {
    // This flag is set both here and on reaching step 7, so any later skip does nothing and the
    // scene is not loaded twice.
    if(define._prologue > 0) return;

    define.Instance.PlayWave(audio, m_snd[0]);
    define._prologue = 1;
    define.Instance.save_information();
    AutoFade.Instance.start_loading();
    AutoFade.LoadLevel(7, 1.5f, 1.5f, Color.black);
  }

  public override void GUIGameEndMode_Destory() {
  }

  public override void did_fade_end() {
  }

  void OnClickButtonUp(string type) {
    if(type.CompareTo("butSkip") == 0) {
      onClickSkip();
    }
  }

  void OnClickButtonDown(string type) {
  }

  void OnActivate(UICheckbox check) {
  }
}
