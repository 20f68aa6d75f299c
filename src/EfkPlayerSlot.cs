/// <summary>
/// One EfkPlayer slot: the effect and how it is played. The defaults play an effect unchanged.
/// </summary>
public class EfkPlayerSlot
{
	public int		m_nNow = 0;			// index in m_strFiles
	public string[]	m_strFiles = null;	// effect names in m_strPath
	public string	m_strPath = "";
	public string	m_strLoadFile = "";	// path of the loaded effect
	public string	m_strComment = "";
	public bool		NeedLoad = false;	// the effect at m_nNow is not loaded yet

	public float	m_fSpeed = 1.0f;
	public float	m_fScale = 1.0f;
	public float[]	m_fEuler = new float[3];
	public float[]	m_fColor = { 1.0f, 1.0f, 1.0f, 1.0f };
	public float[]	m_fDiff = new float[2];		// position offset

	public Effekseer.EffekseerEffectAsset	m_EffekseerEffect;
}
