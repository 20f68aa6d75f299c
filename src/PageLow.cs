/*
 * A typing-practice page whose setup and behaviour branch on m_strName: "Low" drives a TypeHome
 * that wraps a TypeWord2 for a five-letter mode, "Low2" drives a TypeWord2 directly, and "Low3"
 * drives a TypeRome2. Start wires this page's texts, images and keyboard into the chosen engine
 * (bd) and resets it with the current lesson and step. Update then advances bd each frame while
 * m_bPlay is set, and when bd reports the run is over it records the result and loads "Topic2"
 * additively. RefreshGage, ResetGage and the finger overrides draw progress. The settings handlers
 * and RefreshToggle reapply the user's config, and m_nLastPer and m_nCheckPer carry the last gauge
 * values between those calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageLow : TypeAbstract {

    public Image m_Air, m_Body;

    public Text m_Text;
    public Text m_Input; 
    public Text m_InputPart; 
    
    public Image m_ImageBar;
    public Text m_Lesson, m_Step;  

	/// <summary>
	/// Low passes entry 0 to TypeHome and entries 1–5 to its TypeWord2, while Low2 passes all nine
	/// to its TypeWord2.
	/// </summary>
	public Image[] m_Image = new Image[9],  // alphabet
        m_Effect = new Image[6];
    
    public Text[] m_Bar = new Text[3];

    public GameObject[] m_Typing = new GameObject[2];
    public GameObject[] m_SimpleEffect = new GameObject[1];

    public Slider[] m_Slider;

    public Text m_SubText; // 英単語訳

    public GameObject[] m_Gage = new GameObject[3];
    
    public Text[] m_GageText = new Text[6];

    public Image[] m_Finger = new Image[8];
    
    public Image[] m_Fill;
    public Image[] m_Frame;

    public Effect[] m_CoolEffect;

    RectTransform m_rtAir, m_rtGagePer;
    Effect m_AirEffect;

    /// <summary>
    /// Starts at 100 and is reset to 100 in Play, so 100 &gt;= m_nCheckPer and OnGageChanged picks
    /// the normal body colour until RefreshGage stores a real value.
    /// </summary>
    private int m_nLastPer = 100;
    private int m_nCheckPer = 80;

    RectTransform m_rtBar, m_rtSubText;

    /// <summary>
    /// Selected gauge style, 0–2; it indexes m_Gage and m_CoolEffect logic, and m_Fill and m_Slider
    /// only for 0 and 1.
    /// </summary>
    int m_nGage;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {

        var user = m_Touch.GetUser();

        if( m_strName == "Low") {

            // Play counts are bumped only on a fresh entry (Ready false), one counter per variant
            // (0, 1, 2); OnShowComplete shows a hint only when the count is 1.
            if( m_Touch.Ready == false)  user.m_nPlayNum[ 0]++;

            bd = m_Touch.GetTypeHome();
            bd.SetImage(0, m_Image[0]);
            // Effects are set only for m_nEffect values 0 and 2; any other value leaves the
            // engine's effects as they were.
            if( user.m_nEffect[ 0] == 0) bd.SetEffect(m_Effect, 0, 1);
            if( user.m_nEffect[ 0] == 2) bd.SetEffect(m_Effect, 1, 1);

            // The TypeWord2 fetched here is the one attached to the TypeHome and used by
            // RefreshToggleLow when home mode is off.
            var bd2 = m_Touch.GetTypeWord2();

            (bd as TypeHome).SetTypeWord2( bd2);
            
            bd2.Normal = false;
            bd2.SetInput( m_Input, m_Bar, m_ImageBar, null);
            bd2.SetTranslate(false);
            
            for (var i = 0; i < 5; i++)  bd2.SetImage( i, m_Image[i + 1]);
            if( user.m_nEffect[ 0] == 0) bd2.SetEffect(m_Effect, 2, 2);
            if( user.m_nEffect[ 0] == 2) bd2.SetEffect(m_Effect, 4, 2);
            
            bd2.SetMode( My.Type.MODE.MODE2);
            
            // m_rtBar is cached only for Low and Low2; RefreshToggleLow and RefreshToggleLow2 move
            // it, and Low3 never touches it.
            m_rtBar = m_Bar[ 0].GetComponent < RectTransform >();
        }

        if( m_strName == "Low2") {

            if( m_Touch.Ready == false)  user.m_nPlayNum[ 1]++;

            bd = m_Touch.GetTypeWord2();
            var bd2 = bd as TypeWord2;
            
            bd2.RunNum = 20;
            bd2.Normal = true;
            bd2.SetInput( m_Input, m_Bar, m_ImageBar, m_SubText);
            bd2.SetTranslate( user.m_bTranslate);
            
            for (var i = 0; i < 9; i++)  bd2.SetImage( i, m_Image[i]);
            if( user.m_nEffect[ 1] == 0) bd2.SetEffect(m_Effect, 0, 2);
            if( user.m_nEffect[ 1] == 2) bd2.SetEffect(m_Effect, 2, 2);
            bd2.SetAlphabet( 0, 2);
            
            bd2.SetMode( My.Type.MODE.MODE2);
            
            bd2.ResetWeak("");
            
            m_rtBar = m_Bar[ 0].GetComponent < RectTransform >();

            m_rtBar.localPosition = new Vector2( -230, -55);
            m_Bar[ 0].fontSize = 90;
        }

        if( m_strName == "Low3") {

            if( m_Touch.Ready == false)  user.m_nPlayNum[ 2]++;
            
            bd = m_Touch.GetTypeRome2();
            var bd2 = bd as TypeRome2;
            
            bd2.RunNum = 20;
            bd2.SetText( m_Text, m_Input, m_InputPart, m_Bar);
            bd2.m_SpeedTest = null;
            bd2.Speed(false);
            
            bd2.ResetWeak("");
        }        
        
        // Shared wiring, relying on bd having been assigned by one of the three branches above.
        bd.SetPage( this);
        bd.SetKeyboard( m_Keyboard);
        
        // Cached transforms that RefreshGage and ResetGage move every refresh.
        m_rtAir = m_Air.GetComponent < RectTransform >();
        m_rtGagePer = m_GageText[ 1].GetComponent < RectTransform >();

        m_AirEffect = m_SimpleEffect[ 0].GetComponent < Effect >();
            
        if( m_SubText != null)  m_rtSubText = m_SubText.GetComponent < RectTransform >();

        bd.SetDelayFocus( 0);
        bd.Lesson = m_Touch.Lesson;
        bd.Step = m_Touch.Step;
        bd.Reset("");
        
        m_Lesson.text = "Lesson" + ( m_Touch.Lesson + 1);
        m_Step.text = "ステップ" + ( m_Touch.Step + 1);
        // A two-digit lesson number widens the lesson label, so the step label is pushed 25 units
        // right.
        if(m_Touch.Lesson + 1 >= 10) {
            var rtStep = m_Step.GetComponent < RectTransform >();
            var localPos = rtStep.localPosition;
            localPos.x += 25f;
            rtStep.localPosition = localPos;
        }
        
        // Low3 keeps input parts visible and turns ruby on; the other variants build the alphabet
        // from config row 0 (Low) or row 1 (Low2).
        if( m_strName == "Low3") {
            var bd = this.bd as TypeRome2;
            
            bd.ErasePart(false);
            bd.Ruby(true);
        }
        else {
            var nAlphaType = user.m_nConfig[ 0][ 0];
            if( m_strName == "Low2")  nAlphaType = user.m_nConfig[ 1][ 0];
            
            m_Touch.CreateAlpha( nAlphaType);
        }
        
        // Settings are applied only on a fresh entry, and before base.Start runs.
        if( m_Touch.Ready == false)  RefreshToggle();
        base.Start();

        m_Touch.PlayBgm(BGM_IDX.TYPING);
    }

    protected override void OnShowComplete() {
        base.OnShowComplete();
        
        var user = m_Touch.GetUser();
        
        if( m_strName == "Low" && user.m_nPlayNum[ 0] == 1) {
            m_Touch.Notice2("設定変更ボタンで<color=#ff3232>1文字、5文字の切り替え、文字、</color>|<color=#ff3232>ゲージの変更</color>などが実行できます");
        }

        if( m_strName == "Low2" && user.m_nPlayNum[ 1] == 1) {
            m_Touch.Notice2("英単語練習では設定変更ボタンで文字、ゲージの|変更以外に<color=#ff3232>和訳の有無</color>も設定できます");
        }
    }
    
	public override void Play() {
        var nDelayCut = 0;
        
        // Low3 lessons 0 and 1 lower the delay focus by one step. Example: Step 3 gives
        // SetDelayFocus(2) for Low3 lesson 0 and SetDelayFocus(3) otherwise; Step 0 always gives
        // 0, which avoids -1.
        if(m_strName == "Low3" && m_Touch.Lesson >= 0 && m_Touch.Lesson <= 1) {
            nDelayCut = 1;
        }
        else {
            nDelayCut = 0;
        }
		if( m_Touch.Step == 0)  bd.SetDelayFocus( 0);
		else  bd.SetDelayFocus( m_Touch.Step - nDelayCut);


		bd.Lesson = m_Touch.Lesson;
		bd.Step = m_Touch.Step;
		// Word and romaji runs are reset to 20 items and their weak list is cleared before
		// base.Play.
		if( m_strName == "Low2") {
			var bd = this.bd as TypeWord2;
			
			bd.RunNum = 20;
			bd.ResetWeak("");
		}
		if( m_strName == "Low3") {
			var bd = this.bd as TypeRome2;
			
			bd.RunNum = 20;
			bd.ResetWeak("");
		}

        m_nLastPer = 100;

		m_Keyboard.Reset();
		
		m_Lesson.text = "Lesson" + ( m_Touch.Lesson + 1);
		m_Step.text = "ステップ" + ( m_Touch.Step + 1);

		base.Play();
	}

	public override void Update() {
        // Only the front page advances; a page covered by another one is frozen.
        if( m_Touch.IsFrontPage( this) == false)  return;

        base.Update();
        
        var bPlaying = true;
        
        // bPlaying starts true, so the end branch below runs only on the frame where a running
        // bd.Update returns false.
        if( m_bPlay) bPlaying = bd.Update();
        
        if( m_bPlay && !bPlaying) {
            m_bPlay = false;
            
            // TypeHome must total weak keys and finish its status before IsClear and SetWeakText
            // read the results.
            if( m_strName == "Low") {
                var bd = this.bd as TypeHome;
                
                bd.TotalWeak();
                bd.EndStatus();
            }
            
            m_Touch.Clear = bd.IsClear();
            bd.SetWeakText();
            
            // The LoadScene flag is raised before the additive load starts.
            m_Touch.LoadScene = true;
            
            SceneManager.LoadSceneAsync(
                "Topic2",
                LoadSceneMode.Additive
            );
        }
    }

    public override void RefreshGage(
        int nNow, int nAll, int nRest, int nMiss,
        int nPer, int nCheckPer
    ) {
        var strText = new string[2];
        
        if( m_strName == "Low")  strText[ 0] = "残り " + nRest + "文字   ミス " + nMiss + "回";
        if( m_strName == "Low2" || m_strName == "Low3")  strText[ 0] = "残り " + nRest + "回   ミス " + nMiss + "回";
        
        // Horizontal position is linear in progress over -150..150. Example: nNow 10 of nAll 20
        // gives 300*0.5-150 = 0.
        var fx = 300f * ( ( float)nNow / nAll) - 150f;
        // Integer math maps nPer 100 to y 76 and nPer == nCheckPer to y 11. Example: nCheckPer 80,
        // nPer 90 gives 650/20 = 32, so y = 44; very low percentages are clamped to -56.
        var fy = 76f - ( 100 - nPer) * 65 / ( 100 - nCheckPer);
        if( fy < -56f)  fy = -56f;
        
        m_rtAir.localPosition = new Vector2( fx, fy);
                                             
        strText[ 1] = nPer + "％";

        // Below the threshold, styles 0 and 1 tint their fill red, and style 2 starts the air
        // effect and tints the body cyan once, until the effect is running.
        if( nPer < nCheckPer) {
            if( m_nGage < 2) {
                if( m_nGage == 0)
                    m_Fill[ m_nGage].color = new Color( 1f, 0f, 0f, 0.5f);
                else  m_Fill[ m_nGage].color = new Color( 1f, 0.5019608f, 0.5019608f, 0.7529412f);
            }
            else {
                if( !m_AirEffect.IsRun()) {
                    if( m_Gage[ 2].activeInHierarchy)
                        m_AirEffect.Run();
                        
                    m_Body.color = new Color( 0.627451f, 1f, 1f);
                }
            }
        }
        else {
            // At or above the threshold, the fills get their normal colours back, or the style-2
            // effect is stopped and the body is returned to white.
            if( m_nGage < 2) {
                if( m_nGage == 0)
                    m_Fill[ m_nGage].color = new Color( 0.6509804f, 0.7921569f, 0.9411765f, 0.5f);
                else  m_Fill[ m_nGage].color = new Color( 1f, 1f, 1f, 0.7529412f);
            }
            else {
                if( m_AirEffect.IsRun()) {
                    m_AirEffect.Stop();
                    
                    m_Body.color = new Color( 1f, 1f, 1f);
                }
            }
        }
        
        // Only styles 0 and 1 have sliders.
        if( m_nGage < 2)  m_Slider[ m_nGage].value = nPer / 100f;

        fx = 90f;
        fy = -19f;
        // Integer math moves the percent label left as nPer drops. Example: nPer 78 gives
        // 210*22/55 = 84, so x = 6; nPer 45 gives 210, clamped to -120.
        fx -= 210 * ( 100 - nPer) / 55;
        if( fx < -120f)  fx = -120f;
        m_rtGagePer.localPosition = new Vector2( fx, fy);

        // Each of the three gauge styles has its own pair of texts (indices 0–5), and all of them
        // get the same two strings, so switching styles shows current values.
        for (var i = 0; i < 3; i++)
            for (var j = 0; j < 2; j++)
                m_GageText[ i * 2 + j].text = strText[ j];

        m_GageText[ 1].text = nPer + "％";
        
        // Kept for OnGageChanged, which picks the style-2 body colour without a fresh refresh.
        m_nLastPer = nPer;
        m_nCheckPer = nCheckPer;
    }
    public override void ResetGage(int nNum) {
        // Back to the start pose: the air at nNow 0 and nPer 100 (x -150, y 76), with the effect
        // stopped and the body white.
        m_rtAir.localPosition = new Vector2( -150, 76);

        m_AirEffect.Stop();
        m_Body.color = new Color( 1f, 1f, 1f);

        m_rtGagePer.localPosition = new Vector2( 124, -19);
    }

    public override void RefreshFinger(int nFinger) {
        // At most one finger stays highlighted; an index outside 0–7, such as -1, leaves none
        // shown.
        EraseFinger();
        
        if( (nFinger >= 0)  && 
            (nFinger <  8)) {
              m_Finger[ nFinger].enabled = true;
        }
    }
    public override void EraseFinger() {
        for( var i = 0; i < 8; i++) { m_Finger[ i].enabled = false;}
    }
    
    /// <summary>
    /// True when any of the eight finger images is enabled.
    /// </summary>
    public override bool IsFocusFinger() {
        var bFocus = false;
        
        for( var i = 0; i < 8; i++)
            if( m_Finger[ i].enabled == true) { bFocus = true;
        }
        
        return bFocus;
    }

    public void OnCustom() { LoadScene("Custom");}

    public void OnHomeChanged() {
        // Valid only on the Low page, where bd is a TypeHome.
        var bd = this.bd as TypeHome;
        
        bd.AdjustStatus();
        
        RefreshToggle();
    }

    public void OnWordSetChanged() {
        RefreshToggle();
    }

    public void OnAlphabetChanged() {
        RefreshToggle();
    }

    /// <summary>
    /// nType must be 0–2. Every gauge is hidden and cool effect 1 stopped before the chosen one is
    /// shown, so only style 1 ends with that effect running.
    /// </summary>
    public void OnGageChanged( int nType) {
        
        for( var i = 0; i < 3; i++)  m_Gage[ i].SetActive( false);
        m_CoolEffect[ 1].Stop();
        
        m_nGage = nType;
        
        m_Gage[ m_nGage].SetActive( true);
        if( nType == 1)  m_CoolEffect[ 1].Run();
        if( nType == 2) {
            // Style 2 has no fresh percentage here, so the body colour is chosen from the values
            // stored by the last RefreshGage.
            if( m_nLastPer < m_nCheckPer)  m_Body.color = new Color( 0.627451f, 1f, 1f);
            else  m_Body.color = new Color( 1f, 1f, 1f);
        }
        
        // Redraws so the newly shown gauge gets current values.
        bd.RefreshGage();
    }

    public void OnFrameChanged(int nFrame) {
        FrameChanged(nFrame);

        bool flag = (nFrame == (int)eFrame.Cool);
        // The engine's default colours are turned off only for the Cool frame.
        bd.SetDefaultColor(flag == false);
        bd.Refresh();
    }

    void FrameChanged(int nFrame) {

        // Null entries in m_Frame are skipped, so the array may have gaps.
        for( var i = 0; i < m_Frame.Length; i++) {
            if( m_Frame[ i] != null) m_Frame[ i].gameObject.SetActive(false);
        }
        
        m_CoolEffect[ 0].Stop();
        if( m_CoolEffect[ 2] != null)  m_CoolEffect[ 2].Stop();

        if( m_strName == "Low") {
            var bNormalHome = m_Touch.GetUser().m_bNormalHome;

            // With home mode off, Low uses a second set of frames offset by 3 and cool effect 2,
            // so m_Frame needs nFrame+3 entries.
            if( bNormalHome == true) {
            
                m_Frame[ nFrame].gameObject.SetActive(true);
                if(nFrame == (int)eFrame.Cool) m_CoolEffect[ 0].Run();
            }
            else {
                m_Frame[ nFrame + 3].gameObject.SetActive(true);
                if(nFrame == (int)eFrame.Cool) m_CoolEffect[ 2].Run();
            }
        }
        else {
            m_Frame[ nFrame].gameObject.SetActive(true);
            if(nFrame == (int)eFrame.Cool) m_CoolEffect[ 0].Run();
        }
    }

    public void OnEffectChanged(int nEffect) {
        var user = m_Touch.GetUser();
            
        if( m_strName == "Low") {
            // Effect sprites are picked from the stored user values, as in Start; nEffect only
            // sets the effect type at the end.
            if( user.m_nEffect[ 0] == 0) bd.SetEffect(m_Effect, 0, 1);
            if( user.m_nEffect[ 0] == 2) bd.SetEffect(m_Effect, 1, 1);

            var bd2 = m_Touch.GetTypeWord2();
            if( user.m_nEffect[ 0] == 0) bd2.SetEffect(m_Effect, 2, 2);
            if( user.m_nEffect[ 0] == 2) bd2.SetEffect(m_Effect, 4, 2);
        }
        if( m_strName == "Low2") {
            var bd2 = m_Touch.GetTypeWord2();
            
            if( user.m_nEffect[ 1] == 0) bd2.SetEffect(m_Effect, 0, 2);
            if( user.m_nEffect[ 1] == 2) bd2.SetEffect(m_Effect, 2, 2);
        }
        
        bd.SetEffectType(nEffect);
    }
    
    public void OnTranslateChanged(bool flag) {
        // Valid only on Low2, where bd is a TypeWord2.
        var bd = this.bd as TypeWord2;
        
        bd.SetTranslate(flag);

        RefreshToggle();
    }
    
    public void RefreshToggle() {
        var user = m_Touch.GetUser();

        // Frame and gauge are always read from config row 0, whichever variant is showing.
        var nFrame = user.m_nConfig[ 0][ 2];
        
        FrameChanged(nFrame);

        // m_nGage is assigned before OnGageChanged, which assigns it again from the same value.
        m_nGage = user.m_nConfig[ 0][ 1];
        OnGageChanged( m_nGage);

        bool flag = nFrame == (int)eFrame.Cool;
        bd.SetDefaultColor(flag == false);

        if( m_strName == "Low")  RefreshToggleLow( user);
        if( m_strName == "Low2")  RefreshToggleLow2( user);
        if( m_strName == "Low3")  RefreshToggleLow3( user);
    }

    /// <summary>
    /// Home mode uses the first typing panel and TypeHome directly. Otherwise the TypeWord2 runs
    /// MODE3 with five letter images (entries 1–5), the text input hidden and a larger bar font.
    /// </summary>
    void RefreshToggleLow( User user) {        
        var nAlphaType = user.m_nConfig[ 0][ 0];
        var nEffectType = user.m_nEffect[ 0];
        
        if( user.m_bNormalHome == true) {
            m_Typing[ 0].SetActive(true);
            m_Typing[ 1].SetActive(false);
            
            var home = bd as TypeHome;
            
            home.Normal = true;
            m_Touch.CreateAlpha( nAlphaType);
            home.SetAlphabet( nAlphaType, 0);
        }
        else {
            m_Typing[ 0].SetActive(false);
            m_Typing[ 1].SetActive(true);
            
            var home = this.bd as TypeHome;
            
            var bd2 = home.GetTypeWord2();
            
            home.Normal = false;
            
            bd2.SetMode( My.Type.MODE.MODE3);
            
            m_Input.enabled = false;
            
            for (var i = 0; i < 5; i++)  m_Image[ i + 1].enabled = true;
            
            m_rtBar.localPosition = new Vector2( -182, -52);
            m_Bar[ 0].fontSize = 125;

            bd2.SetFive(true);
            m_Touch.CreateAlpha( nAlphaType);
            bd2.SetAlphabet( nAlphaType, 1);
        }
        
        // bd is the page's TypeHome in both modes; it hands the effect type on to its TypeWord2.
        bd.SetEffectType( nEffectType);
        
        bd.Refresh();
    }

    /// <summary>
    /// Word-set mode uses text input (MODE2) with images hidden, and the bar sits lower when a
    /// translation is shown. Otherwise MODE3 shows all letter images.
    /// </summary>
    void RefreshToggleLow2( User user) {
        var nAlphaType = user.m_nConfig[ 1][ 0];
        var nEffectType = user.m_nEffect[ 1];
        
        var bd = this.bd as TypeWord2;

        if( user.m_bWordSet == true) {
            bd.SetMode( My.Type.MODE.MODE2);
            
            m_Input.enabled = true;
            
            for( var i = 0; i < m_Image.Length; i++)  m_Image[ i].enabled = false;
            
            if( user.m_bTranslate == true) {
                m_rtBar.localPosition = new Vector2( -230, -67);
            }
            else {
                m_rtBar.localPosition = new Vector2( -230, -55);
            }
            m_Bar[ 0].fontSize = 90;
            
            C.SetLocalY( m_rtSubText, 57);
        }
        else {
            bd.SetMode( My.Type.MODE.MODE3);
            
            m_Input.enabled = false;
            
            for( var i = 0; i < m_Image.Length; i++)  m_Image[ i].enabled = true;

            bd.SetFive(false);
            m_Touch.CreateAlpha( nAlphaType);
            
            // Lessons 0–3 use alphabet variant 1 with a 125 font; later lessons use variant 2 with
            // a 92 font.
            if( m_Touch.Lesson <= 3) {
                m_rtBar.localPosition = new Vector2( -227, -52);
                m_Bar[ 0].fontSize = 125;
                bd.SetAlphabet( nAlphaType, 1);
                if( nAlphaType == 1) {
                    C.SetLocalY( m_rtSubText, 63);
                }
                else {
                    C.SetLocalY( m_rtSubText, 60);
                }
            }
            else {
                m_rtBar.localPosition = new Vector2( -235, -55);
                m_Bar[ 0].fontSize = 92;
                bd.SetAlphabet( nAlphaType, 2);
            }
        }
        
        bd.SetEffectType( nEffectType);
        
        bd.Refresh();
    }
    /// <summary>
    /// Low3 needs nothing beyond the frame and gauge settings shared in RefreshToggle.
    /// </summary>
    void RefreshToggleLow3( User user) {
    }
}
