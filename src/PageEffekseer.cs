/*
 * Editor page for effect playback settings: sliders for speed, scale, rotation, color and offset
 * drive EfkPlayer as they move, and named presets are kept in an EfkPack saved as JSON under
 * persistentDataPath/info/effekseer. The dropdown lists a blank entry that restores defaults, then
 * the pack's Auto entry, then each List entry, so dropdown index n above 1 means List[n-2].
 * SetEfkData copies the UI into a preset and SetEfkUI copies a preset back into the UI and the
 * player. On hide the current UI becomes Auto, the pack is written, and EfkPlayer's slot and file
 * index go to PlayerPrefs for the next Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Marked Serializable so JsonUtility writes instances nested in EfkPack's auto and list fields.
/// Defaults are 100 percent speed, scale and color channels with zero rotation and offset, the same
/// values OnResetEfk puts on the sliders.
/// </summary>
[Serializable]
public	class	EfkData
{
	public			int		speed;			// エフェクト再生速度（%）
	public			int		scale;			// エフェクト大きさ（%）
	public			int[]	euler	= new int[3];	// 回転角度（X軸Y軸Z軸）
	public			int[]	color	= new int[4];	// 色（RGBA, %）
	public			int[]	diff	= new int[2];	// 位置調整（左下を0,0, %）

	public			string	path;
	public			string	file;

	public			string	comment;


	public	EfkData()
	{
		speed	= 100;
		scale	= 100;
		path	= "";
		file	= "";
		comment	= "";

		for(int i=0; i<3; i++)
		{
			euler[i] = 0;
		}

		for(int i=0; i<4; i++)
		{
			color[i] = 100;
		}

		for(int i=0; i<2; i++)
		{
			diff[i] = 0;
		}
	}
}



/// <summary>
/// Root of the saved JSON: JsonUtility serializes its public auto and list fields, which the List
/// and Auto properties return.
/// </summary>
public	class	EfkPack
{
	public	EfkData				auto;		// オートプレイ用データ
	public	List<EfkData>	list = new List<EfkData>();	// データリスト

	public	EfkPack()
	{
		auto = new EfkData();
	}

	public	List<EfkData>	List{
		get{ return list; }
	}

	public	EfkData	Auto{
		get{ return auto; }
	}
}



public class PageEffekseer : PageAbstract
{
	public Dropdown	m_Dropdown;

	public Slider	m_EfkSpeed;
	public Text		m_EfkSpeedText;

	public Slider	m_EfkScale;
	public Text		m_EfkScaleText;

	public Slider[]	m_EfkEuler;
	public Text[]	m_EfkEulerText;

	public Slider[]	m_EfkColor;
	public Text[]	m_EfkColorText;

	public Slider[]	m_EfkDiff;
	public Text[]	m_EfkDiffText;

	public Text		m_EfkText;

	public InputField		m_Comment;

	private	string	m_strPath = "";
	private	string	m_strFile = "";

	private	EfkPack	m_EfkPack;

	private	int		m_nSelEfk;			// 選択した設定パターン
	private	bool	m_bSlotFlag;
	/// <summary>
	/// Default-valued preset shown for dropdown entry 0; it is never saved.
	/// </summary>
	private	EfkData	m_EfkInit = new EfkData();

	protected override void Start()
	{
		LoadEfk();
		MakeDropdown();

		int		nSlot = PlayerPrefs.GetInt("Effekseer Slot", 0);
		int		nNow = PlayerPrefs.GetInt("Effekseer Now", 0);

		// An Auto entry with no path means nothing was saved yet, so slot 0 and the default preset
		// are used. Otherwise Now is restored after the preset is applied; Now 3 with FileNum 10
		// reads 3/9 followed by the file name.
		if(m_EfkPack.Auto.path.Length > 0)
		{
			EfkPlayer.Slot = nSlot;
			SetEfkUI(m_EfkPack.Auto);
			EfkPlayer.Now = nNow;
			m_EfkText.text = EfkPlayer.Now.ToString() + "/" + (EfkPlayer.FileNum-1).ToString() + "    " + EfkPlayer.File;
		}
		else
		{
			EfkPlayer.Slot = 0;
			SetEfkUI(m_EfkInit);
		}

		base.Start();
	}

	private void	LoadEfk()
	{
		string	strPath = Application.persistentDataPath + "/info/effekseer";
		// No saved file yet gives an empty pack with a default Auto entry and no list entries.
		if(!File.Exists(strPath))
		{
			m_EfkPack = new EfkPack();
			return;
		}

		string	str = "";
		try
		{
			str = File.ReadAllText(strPath, Encoding.UTF8);
		}
		catch(IOException)
		{
			Debug.Log("Effekseerデータ読み込みエラー！");
		}
		m_EfkPack = JsonUtility.FromJson<EfkPack>(str);

		MakeDropdown();

		// ドロップダウンのイベントを走らせたいため
		m_Dropdown.value = -1;
	}

	private void	SaveEfk()
	{
		string	strDir = Application.persistentDataPath + "/info";
		if(!Directory.Exists(strDir))
		{
			Directory.CreateDirectory(strDir);
		}

		string	strPath = Application.persistentDataPath + "/info/effekseer";
		string	str = JsonUtility.ToJson(m_EfkPack, true);
		try
		{
			File.WriteAllText(strPath, str, Encoding.UTF8);
		}
		catch(Exception)
		{
			Debug.Log("Effekseerデータ書き込みエラーの例外発生！");
		}
	}

	/// <summary>
	/// Entry 0 is blank and entry 1 is Auto, so every List item sits two places later in the
	/// dropdown.
	/// </summary>
	private	void	MakeDropdown()
	{
		List<string>	list = new List<string>();
		list.Add("");
		list.Add(GetItem(m_EfkPack.Auto, false));
		
		for(int i=0; i<m_EfkPack.List.Count; i++)
		{
			string	str = GetItem(m_EfkPack.List[i]);
			list.Add(str);
		}

		m_Dropdown.ClearOptions();
		m_Dropdown.AddOptions(list);
	}

	/// <summary>
	/// Path keeps only its part after the last slash; path, file and comment longer than 10, 15 and
	/// 20 characters are cut to 9, 14 and 19 plus an ellipsis. Auto gets its prefix before the
	/// comment is cut.
	/// </summary>
	private	string	GetItem(EfkData data, bool bNormal)
	{
		string	path = data.path;
		int	nPos = path.LastIndexOf("/");
		if(nPos >= 0)
		{
			path = path.Substring(nPos+1);
		}
		if(path.Length > 10)
		{
			path = path.Substring(0, 9);
			path += "…";
		}

		string	file = data.file;
		if(file.Length > 15)
		{
			file = file.Substring(0, 14);
			file += "…";
		}

		string	comment = data.comment;
		if(!bNormal){
			comment = "[-- AUTO --] " + data.comment;
		}
		if(comment.Length > 20)
		{
			comment = comment.Substring(0, 19);
			comment += "…";
		}

		return	C.sprintf("%-10s %-15s %-20s", path, file, comment);
	}

	private	string	GetItem(EfkData data)
	{
		return	GetItem(data, true);
	}

	public override void	OnHideComplete()
	{
		// Current sliders always overwrite Auto before saving, so leaving the page keeps the last
		// edit as Auto.
		SetEfkData(m_EfkPack.Auto);
		SaveEfk();

		int	nSlot = EfkPlayer.Slot;
		int	nNow = EfkPlayer.Now;

		PlayerPrefs.SetInt("Effekseer Slot", nSlot);
		PlayerPrefs.SetInt("Effekseer Now", nNow);

		base.OnHideComplete();
	}

	public override void	Update()
	{
		// F5 writes the pack as it stands; unlike OnHideComplete it does not first copy the
		// sliders into Auto.
		if(Input.GetKeyDown(KeyCode.F5))
		{
			SaveEfk();
		}
	}


	public void	OnAddEfkData()
	{
		// Nothing is stored until EfkPlayer has both a path and a file.
		if(EfkPlayer.Path.Length == 0 || EfkPlayer.File.Length == 0)
		{
			return;
		}

		EfkData	data = new EfkData();
		SetEfkData(data);
		m_EfkPack.List.Add(data);

		// The new entry is List[Count-1], shown in the dropdown at Count+1: after the third add it
		// is List[2] at index 4.
		m_nSelEfk = m_EfkPack.List.Count + 1;
		MakeDropdown();

		m_Dropdown.value = m_nSelEfk;
	}

	public void	OnUpdateEfkData()
	{
		if(EfkPlayer.Path.Length == 0 || EfkPlayer.File.Length == 0)
		{
			return;
		}

		// Blank entry 0 has no preset to overwrite, so the settings are added as a new entry; 1
		// overwrites Auto and higher values List[n-2], then the dropdown is rebuilt so the label
		// shows the new values.
		if(m_nSelEfk == 0)
		{
			OnAddEfkData();

			return;
		}

		if(m_nSelEfk == 1)
		{
			SetEfkData(m_EfkPack.Auto);
		}
		else
		{
			SetEfkData(m_EfkPack.List[m_nSelEfk-2]);
		}
		MakeDropdown();

		m_Dropdown.value = m_nSelEfk;
	}

	private	void	SetEfkData(EfkData data)
	{
		// Speed, scale and rotation sliders hold whole units, while color and offset sliders hold
		// fractions stored as truncated percent: 0.567 is saved as 56.
		data.speed		= (int)m_EfkSpeed.value;
		data.scale		= (int)m_EfkScale.value;
		data.path		= EfkPlayer.Path;
		data.file		= EfkPlayer.File;
		data.comment	= m_Comment.text;

		for(int i=0; i<3; i++)
		{
			data.euler[i] = (int)m_EfkEuler[i].value;
		}

		for(int i=0; i<4; i++)
		{
			data.color[i] = (int)(m_EfkColor[i].value * 100);
		}

		for(int i=0; i<2; i++)
		{
			data.diff[i] = (int)(m_EfkDiff[i].value * 100);
		}
	}

	/// <summary>
	/// Reverse of SetEfkData: color and offset are divided by 100 (56 becomes 0.56), then each
	/// OnChange handler pushes its value to EfkPlayer and refreshes its label.
	/// </summary>
	private	void	SetEfkUI(EfkData data)
	{
		m_EfkSpeed.value	= data.speed;
		m_EfkScale.value	= data.scale;

		EfkPlayer.SetState(data.path, data.file);

		m_Comment.text = data.comment;

		for(int i=0; i<3; i++)
		{
			m_EfkEuler[i].value = data.euler[i];
		}

		for(int i=0; i<4; i++)
		{
			m_EfkColor[i].value = (float)data.color[i] / 100;
		}

		for(int i=0; i<2; i++)
		{
			m_EfkDiff[i].value = (float)data.diff[i] / 100;
		}

		OnChangeSpeedEfk();
		OnChangeScaleEfk();
		for(int i=0; i<3; i++)
		{
			OnChangeEulerEfk(i);
		}

		for(int i=0; i<4; i++)
		{
			OnChangeColorEfk(i);
		}

		for(int i=0; i<2; i++)
		{
			OnChangeDiffEfk(i);
		}
	}

	private void	SetSlotUI()
	{
		EfkPlayerSlot	dt = EfkPlayer.GetSlotData();

		// Slot data keeps speed and scale as factors, so they are scaled by 100 for the percent
		// sliders; rotation, color and offset are copied unscaled.
		m_EfkSpeed.value = dt.m_fSpeed * 100;
		m_EfkScale.value = dt.m_fScale * 100;
		m_strPath = EfkPlayer.Path;
		m_strFile = EfkPlayer.File;
		m_Comment.text = dt.m_strComment;

		for(int i=0; i<3; i++)
		{
			m_EfkEuler[i].value = dt.m_fEuler[i];
		}

		for(int i=0; i<4; i++)
		{
			m_EfkColor[i].value = dt.m_fColor[i];
		}

		for(int i=0; i<2; i++)
		{
			m_EfkDiff[i].value = dt.m_fDiff[i];
		}
	}

	public void	OnDeleteEfkData()
	{
		// Only List entries, index 2 and up, can be deleted; selection then returns to the blank
		// entry.
		if(m_nSelEfk < 2)
		{
			return;
		}

		m_EfkPack.List.RemoveAt(m_nSelEfk-2);
		MakeDropdown();

		m_nSelEfk = 0;
		m_Dropdown.value = m_nSelEfk;
	}

	public void	OnSlotChanged(int nID)
	{
		// The comment typed for the old slot is kept in its slot data before switching.
		EfkPlayer.GetSlotData().m_strComment = m_Comment.text;
		EfkPlayer.Slot = nID;
		SetSlotUI();

		// Makes OnDropChanged skip the reload from the dropdown, so the slot values just loaded
		// are kept. A dropdown already at 0 raises no change, so nothing is skipped then.
		m_bSlotFlag = m_Dropdown.value != 0;
		m_Dropdown.value = 0;
	}

	public void	OnDropChanged(int nID)
	{
		// Selection is recorded even when the reload is skipped, so later update and delete calls
		// act on the right entry.
		m_nSelEfk = nID;
		if(m_bSlotFlag)
		{
			m_bSlotFlag = false;
			return;
		}

		if(m_nSelEfk == 0)
		{
			SetEfkUI(m_EfkInit);

			return;
		}
		if(m_nSelEfk == 1)
		{
			SetEfkUI(m_EfkPack.Auto);

			return;
		}

		SetEfkUI(m_EfkPack.List[m_nSelEfk-2]);
	}


	public void	OnSelectEfk()
	{
		// Sliders return to defaults before a new file is chosen.
		OnResetEfk();

		EfkPlayer.Select();

		m_EfkText.text = EfkPlayer.Now.ToString() + "/" + (EfkPlayer.FileNum-1).ToString() + "    " + EfkPlayer.File;
	}

	public void	OnPlayEfk()
	{
		EfkPlayer.Play(EfkPlayer.Slot);
	}

	public void	OnNextEfk()
	{
		EfkPlayer.Next();
		m_EfkText.text = EfkPlayer.Now.ToString() + "/" + (EfkPlayer.FileNum-1).ToString() + "    " + EfkPlayer.File;
	}

	public void	OnPrevEfk()
	{
		EfkPlayer.Prev();
		m_EfkText.text = EfkPlayer.Now.ToString() + "/" + (EfkPlayer.FileNum-1).ToString() + "    " + EfkPlayer.File;
	}

	public void	OnTailEfk()
	{
		EfkPlayer.Tail();
		m_EfkText.text = EfkPlayer.Now.ToString() + "/" + (EfkPlayer.FileNum-1).ToString() + "    " + EfkPlayer.File;
	}

	public void	OnFirstEfk()
	{
		EfkPlayer.First();
		m_EfkText.text = EfkPlayer.Now.ToString() + "/" + (EfkPlayer.FileNum-1).ToString() + "    " + EfkPlayer.File;
	}


	public void	OnResetEfk()
	{
		m_EfkSpeed.value = 100;
		m_EfkScale.value = 100;
		OnChangeSpeedEfk();
		OnChangeScaleEfk();

		for(int i=0; i<3; i++)
		{
			m_EfkEuler[i].value = 0;
			OnChangeEulerEfk(i);
		}

		for(int i=0; i<4; i++)
		{
			m_EfkColor[i].value = 1;
			OnChangeColorEfk(i);
		}

		for(int i=0; i<2; i++)
		{
			m_EfkDiff[i].value = 0;
			OnChangeDiffEfk(i);
		}
	}

	public void	OnChangeSpeedEfk()
	{
		// The slider shows percent while EfkPlayer takes a factor: 150 becomes 1.5.
		EfkPlayer.Speed = m_EfkSpeed.value / 100.0f;

		string	str = C.sprintf("%d％", (int)m_EfkSpeed.value);
		m_EfkSpeedText.text = str;
	}

	public void	OnChangeScaleEfk()
	{
		EfkPlayer.Scale = m_EfkScale.value / 100.0f;

		string	str = C.sprintf("%d％", (int)m_EfkScale.value);
		m_EfkScaleText.text = str;
	}

	public void	OnChangeEulerEfk(int nID)
	{
		EfkPlayer.SetEuler(nID, m_EfkEuler[nID].value);


		string	str = C.sprintf("%d°", (int)m_EfkEuler[nID].value);
		m_EfkEulerText[nID].text = str;
	}

	public void	OnChangeColorEfk(int nID)
	{
		float	fColor = m_EfkColor[nID].value;

		EfkPlayer.SetColor(nID, fColor);

		// Two decimals come from the percent: 0.75 shows 0.75 and 1.0 shows 1.0.
		string	str = "1.";
		if(fColor < 1)
		{
			str = "0.";
		}
		str += ((int)(fColor * 100) % 100).ToString();
		m_EfkColorText[nID].text = str;
	}

	public void	OnChangeDiffEfk(int nID)
	{
		float	fDiff = m_EfkDiff[nID].value;

		EfkPlayer.SetDiff(nID, fDiff);

		string	str;
		// Floor above zero and Ceil below truncate toward zero; -0.5 would print as 0 and lose its
		// sign, hence the explicit -0. Decimals use the absolute value: -1.25 gives -1.25 and -0.5
		// gives -0.50.
		if(fDiff >= 0)
		{
			str = ((int)Mathf.Floor(fDiff)).ToString() + ".";
		}
		else
		{
			int	nDiff = (int)Mathf.Ceil(fDiff);
			if(nDiff == 0)
			{
				str = "-0.";
			}
			else
			{
				str = nDiff.ToString() + ".";
			}
		}
		fDiff = Mathf.Abs(fDiff);
		str += ((int)(fDiff * 100) % 100).ToString();
		m_EfkDiffText[nID].text = str;
	}
}
